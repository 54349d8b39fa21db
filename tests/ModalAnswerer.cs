using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// Answers the modal windows (dialogs and message boxes) that open while an action runs:
    /// a Windows Forms timer, started before the action, finds each new modal form and hands it
    /// to the answer callback, which closes it (for example by setting its DialogResult).
    /// The text of each message box shown is kept in Messages.
    /// </summary>
    public sealed class ModalAnswerer : IDisposable
    {
        private readonly Timer timer = new Timer();
        private readonly Func<Form, DialogResult> answer;
        /// <summary>
        /// Each form is answered once; a dialog still open on later ticks is skipped.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();

        public List<string> Messages { get; } = new List<string>();
        public List<Form> Dialogs { get; } = new List<Form>();

        public ModalAnswerer(Func<Form, DialogResult> answer)
        {
            this.answer = answer;
            // Polled every 50 ms.
            timer.Interval = 50;
            timer.Tick += OnTick;
            timer.Start();
        }

        public ModalAnswerer(DialogResult result) : this(f => result) { }

        public static string MessageOf(Form form)
        {
            // Message boxes are told apart by a private field named msgbox_text; any other form
            // yields null.
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? null : (string)field.GetValue(form);
        }

        private void OnTick(object sender, EventArgs e)
        {
            // A snapshot, so forms opening or closing during the loop cannot disturb the
            // enumeration.
            foreach (Form form in new List<Form>(EnumerateOpenForms()))
            {
                if (!form.Modal || !form.Visible || answered.Contains(form))
                    continue;
                answered.Add(form);
                Dialogs.Add(form);
                string message = MessageOf(form);
                if (message != null)
                    Messages.Add(message);
                // answered after this tick returns: Mono fires no timer while its tick runs, so a
                // window that the answer opens (a question on closing) is answered by a later tick
                form.BeginInvoke((Action)(() =>
                {
                    DialogResult result = answer(form);
                    // None leaves the form open, for the callback to close it itself later.
                    if (result != DialogResult.None)
                        form.DialogResult = result;
                }));
            }
        }

        private static IEnumerable<Form> EnumerateOpenForms()
        {
            foreach (Form f in Application.OpenForms)
                yield return f;
        }

        public void Dispose()
        {
            // Windows that open after Dispose are not answered.
            timer.Stop();
            timer.Dispose();
        }
    }
}
