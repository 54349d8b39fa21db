/*
 * Drives the editor's windows and dialogs and checks that each message they show equals the text
 * read from the embedded resources of the type that shows it. Text reads a key through a
 * ResourceManager built for a type, and Editor formats a WavePatternEditorForm text with
 * arguments, so the expected strings come from the same files as the shown ones. Answers stands in
 * for the user at every modal window. It hands out queued names and replies in order, runs a
 * window's action inside that window's own message loop and then closes it. Each test queues names
 * and replies before the call that raises the window that uses them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Xunit;
using static Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests.PrivateMembers;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// The .resx files that the windows read: every window and dialog opens with its file, and each
    /// message shows its file's text where its code shows it.
    /// </summary>
    public class ResourceTests
    {
        /// <summary>The text of key in the file embedded for type (throws when the file is missing).</summary>
        private static string Text(Type type, string key)
        {
            // ResourceManager(type) looks for the resources named after the type's full name in
            // the type's assembly; GetString throws when that file is absent and returns null for
            // an absent key, which the assertion reports together with the type and key.
            string text = new ResourceManager(type).GetString(key);
            Assert.False(string.IsNullOrEmpty(text), type.Name + ": " + key);
            return text;
        }

        private static string Editor(string key, params object[] args)
        {
            // string.Format fills any placeholders in the resource text with args, so
            // Editor("PatternNotSaved", "ramp") can be compared with the message that names the
            // pattern.
            return string.Format(Text(typeof(WavePatternEditorForm), key), args);
        }

        /// <summary>
        /// Depth-first and pre-order over root's descendants, not root itself: a matching child is
        /// returned before its own children are searched; null when nothing matches.
        /// </summary>
        private static T Find<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T found)
                    return found;
                T inner = Find<T>(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>Paints a window's controls one by one, as showing it does (a missing picture must not break them).</summary>
        private static void Paint(Control control)
        {
            // A Bitmap cannot be created with a zero width or height, so zero-sized controls are
            // skipped, but their children are still painted.
            if (control.Width > 0 && control.Height > 0)
            {
                using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
                    control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
            }
            foreach (Control child in control.Controls)
                Paint(child);
        }

        private static void ClickMenu(Form form, string text)
        {
            // Walks the whole menu tree of the form's main menu with a stack, matching the exact
            // text including the & mnemonic; every item is pushed, so submenus are searched after
            // their siblings.
            Stack<Menu> menus = new Stack<Menu>();
            menus.Push(form.Menu);
            while (menus.Count > 0)
            {
                foreach (MenuItem item in menus.Pop().MenuItems)
                {
                    if (item.Text == text)
                    {
                        item.PerformClick();
                        return;
                    }
                    menus.Push(item);
                }
            }
            // Reached only when no item anywhere has the text, so a renamed menu text fails the
            // test instead of silently clicking nothing.
            throw new ArgumentException(text);
        }

        /// <summary>Raises a control's own key event, as a key typed into it would.</summary>
        private static void Key(Control control, string method, EventArgs e)
        {
            // Calls the protected OnXxx handler named by method through reflection, with e as its
            // single argument, so the control's own handling runs as it would for real input.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        private static IAlwgPattern AddPattern(IAlwgData data, string name)
        {
            // The pattern gets two points, (0, 0) and (1e-3, 1), and is added to the list so that
            // name checks and editors see it.
            IAlwgPattern pattern = data.PatternList.CreatePattern(name);
            pattern.Shape.Add(0, 0, true);
            pattern.Shape.Add(1e-3, 1, true);
            data.PatternList.Add(pattern);
            return pattern;
        }

        /// <summary>
        /// Answers the modal windows: a pattern name dialog gets the next name (null: Cancel), a message
        /// box the next answer (No when none is left); a window in windowActions gets its action run from
        /// its own message loop, where the message boxes it raises are answered too, and is then closed.
        /// </summary>
        private sealed class Answers : IDisposable
        {
            /// <summary>
            /// One name per PatternNameEditDialog, in order; a null entry cancels the dialog, and
            /// Dequeue throws when a name dialog opens with nothing queued.
            /// </summary>
            public readonly Queue<string> Names = new Queue<string>();
            public readonly Queue<DialogResult> Replies = new Queue<DialogResult>();
            /// <summary>
            /// Keyed by the exact runtime type from GetType, so a form of a derived type finds no
            /// action.
            /// </summary>
            public readonly Dictionary<Type, Action<Form>> WindowActions = new Dictionary<Type, Action<Form>>();
            /// <summary>
            /// Exceptions thrown by window actions, which run inside BeginInvoke callbacks; they
            /// are collected here and asserted empty in Dispose.
            /// </summary>
            public readonly List<Exception> Failures = new List<Exception>();
            private readonly ModalAnswerer answerer;

            public Answers()
            {
                answerer = new ModalAnswerer(Answer);
            }

            public List<string> Messages { get { return answerer.Messages; } }

            public List<Form> Dialogs { get { return answerer.Dialogs; } }

            private DialogResult Answer(Form form)
            {
                // Message boxes are checked first, so a message box raised from inside a window's
                // action is answered from Replies.
                if (ModalAnswerer.MessageOf(form) != null)
                    return Replies.Count > 0 ? Replies.Dequeue() : DialogResult.No;
                if (form is PatternNameEditDialog naming)
                {
                    string name = Names.Dequeue();
                    if (name == null)
                        return DialogResult.Cancel;
                    naming.PatternName = name;
                    return DialogResult.OK;
                }
                if (WindowActions.TryGetValue(form.GetType(), out Action<Form> action))
                {
                    // BeginInvoke queues the action on the form's message loop, so it runs once
                    // the modal window is up; returning None leaves the window open until the
                    // finally block closes it, even when the action throws.
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        try { action(form); }
                        catch (Exception e) { Failures.Add(e); }
                        finally { form.Close(); }
                    });
                    return DialogResult.None;
                }
                // Any other window is cancelled.
                return DialogResult.Cancel;
            }

            /// <summary>
            /// The answerer and every recorded dialog still alive are disposed before Failures is
            /// asserted, so a failing action is reported only after cleanup.
            /// </summary>
            public void Dispose()
            {
                answerer.Dispose();
                foreach (Form dialog in Dialogs)
                {
                    if (!dialog.IsDisposed)
                        dialog.Dispose();
                }
                Assert.Empty(Failures);
            }
        }

        [Fact]
        public void EveryWindowAndDialogOpensWithItsResources()
        {
            // Opens the editor with "ramp", then the pattern editor from a column,
            // SetDisplayChannels from its Channel menu, and a PatternNameSelectionDialog, painting
            // each. The flags are set inside the action and checked once Answers is disposed.
            IAlwgData data = Program.CreateData();
            AddPattern(data, "ramp");
            using (AlwgEditorForm form = Program.CreateEditor(data))
            {
                SequenceEditUI sequence = form.EditorUI.SequenceEditUI;
                sequence.InsertColumn();
                Assert.NotNull(Find<PatternNameSelectionComboBox>(sequence));
                Assert.NotNull(Find<RepeatCountTextField>(sequence));

                bool graph = false, table = false, referencePoint = false;
                using (Answers answers = new Answers())
                {
                    answers.WindowActions[typeof(WavePatternEditorForm)] = editor =>
                    {
                        graph = Find<WavePatternGraphEditor>(editor) != null;
                        table = Find<WavePatternTableEditor>(editor) != null;
                        referencePoint = Find<SetRefPoint>(editor) != null;
                        Paint(editor);
                        ClickMenu(editor, "Channel(&C)");
                    };
                    answers.WindowActions[typeof(SetDisplayChannels)] = form => Paint(form);
                    answers.WindowActions[typeof(PatternNameSelectionDialog)] = form => Paint(form);
                    sequence.EditColumn(0);
                    using (PatternNameSelectionDialog choose = new PatternNameSelectionDialog(sequence.AlwgData.PatternList, form.EditorUI.PatternEditUI))
                        choose.ShowDialog();

                    List<Type> opened = answers.Dialogs.ConvertAll(d => d.GetType());
                    Assert.Contains(typeof(WavePatternEditorForm), opened);
                    Assert.Contains(typeof(SetDisplayChannels), opened);
                    Assert.Contains(typeof(PatternNameSelectionDialog), opened);
                    // Exactly one message was shown while these windows were open: the SavePattern
                    // question, answered No because no reply was queued.
                    Assert.Equal(new[] { Editor("SavePattern.NlsMessage") }, answers.Messages);

                    // The queued Cancel answers the overwrite question, so ConfirmOverwritePattern
                    // returns false; the expected text is the resource text followed directly by
                    // the pattern name.
                    answers.Replies.Enqueue(DialogResult.Cancel);
                    Assert.False(form.ConfirmOverwritePattern("ramp"));
                    Assert.Equal(Text(typeof(AlwgEditorForm), "OverwritePatternConfirmation.NlsMessage") + "ramp", answers.Messages[1]);
                }
                Assert.True(graph && table && referencePoint);
            }
        }

        [Fact]
        public void PatternListAndPatternEditorShowTheirMessages()
        {
            IAlwgData data = Program.CreateData();
            AddPattern(data, "ramp");
            using (AlwgEditorForm form = Program.CreateEditor(data))
            using (Answers answers = new Answers())
            {
                PatternEditUI patterns = form.EditorUI.PatternEditUI;
                // The leading space makes " ramp2" invalid, and "RAMP" is refused as existing
                // although only "ramp" is stored; neither pattern is added, so the count stays 1.
                answers.Names.Enqueue(" ramp2");
                patterns.NewPattern();
                answers.Names.Enqueue("RAMP");
                patterns.NewPattern();
                Assert.Equal(new[] { Editor("PatternNameInvalid"), Editor("PatternNameExists") }, answers.Messages);
                Assert.Equal(1, data.PatternList.Count);

                // the new pattern "step" opens in the editor: table times and levels out of range, Save As to an existing name, closing
                answers.Messages.Clear();
                // Runs inside the editor opened for the new pattern "step", queued below before
                // NewPattern.
                answers.WindowActions[typeof(WavePatternEditorForm)] = editor =>
                {
                    WavePatternTableEditor table = Find<WavePatternTableEditor>(editor);
                    DataGrid grid = Find<DataGrid>(table);
                    ClickMenu(editor, "Add a New Point(&A)");
                    Assert.Equal(3, ((WavePatternEditorForm)editor)[0].Wp.Count);
                    Type tableType = typeof(WavePatternTableEditor);
                    // Selects the cell (grid column 1 for Time, 2 for Level), sends a key to that
                    // column's text box as typing would, writes the value into the bound DataTable
                    // row, and asserts that the latest message is the text for key.
                    Action<int, string, double, string> type = (row, column, value, key) =>
                    {
                        grid.CurrentCell = new DataGridCell(row, column == "Time" ? 1 : 2);
                        TextBox box = ((DataGridTextBoxColumn)grid.TableStyles[0].GridColumnStyles[column]).TextBox;
                        Key(box, "OnKeyDown", new KeyEventArgs(Keys.D0));
                        ((DataTable)grid.DataSource).Rows[row][column] = value;
                        Assert.Equal(Text(tableType, key), answers.Messages[answers.Messages.Count - 1]);
                    };
                    // Halving point 1's time and giving it to point 2 puts point 2 before point 1;
                    // after the message, point 2 must still lie after point 1.
                    double previous = ((WavePatternEditorForm)editor)[0].Wp[1].Time.Value;
                    type(2, "Time", previous / 2, "TimeValueInvalid.NlsMessage");
                    Assert.True(((WavePatternEditorForm)editor)[0].Wp[2].Time.Value > previous);
                    type(1, "Time", 0, "TimeValueTooSmallResolution.NlsMessage");
                    type(0, "Time", 1e-6, "TimeValueNotZero.NlsMessage");
                    type(1, "Level", 50, "VoltageValueOutOfRange.NlsMessage");
                    // The four table entries above showed exactly one message each.
                    Assert.Equal(4, answers.Messages.Count);

                    // "ramp" is taken by the Save As name dialog; the existing-name question and
                    // then the save question on closing get the default No.
                    answers.Names.Enqueue("ramp");
                    ClickMenu(editor, "Save As...(&A)");
                };
                answers.Names.Enqueue("step");
                patterns.NewPattern();
                // GetRange(4, ...) skips the four table messages, which the action left in the
                // list.
                Assert.Equal(new[] { Editor("PatternNameExistsAndConfirmOverwrite"), Editor("SavePattern.NlsMessage") },
                    answers.Messages.GetRange(4, answers.Messages.Count - 4));
            }
        }

        [Fact]
        public void ColumnEditorShowsItsReferencePointAndSaveMessages()
        {
            IAlwgData data = Program.CreateData();
            IAlwgPattern ramp = AddPattern(data, "ramp");
            using (AlwgEditorForm form = Program.CreateEditor(data))
            using (Answers answers = new Answers())
            {
                SequenceEditUI sequence = form.EditorUI.SequenceEditUI;
                sequence.InsertColumn();
                sequence.InsertColumn();
                // Both rows of the first column hold "ramp".
                data.PatternSequenceList[0][0] = ramp;
                data.PatternSequenceList[1][0] = ramp;

                // column 1: both channels hold "ramp"; reference point deltas, then Save asks to rename, the rename is cancelled
                answers.WindowActions[typeof(WavePatternEditorForm)] = editor =>
                {
                    SetRefPoint reference = Find<SetRefPoint>(editor);
                    // Field reads the private text box, typed into with Enter pressed after each
                    // value: "e" gives InputCorrectValue and "1" gives TimeValueInvalid.
                    TextBox deltaT = Field<TextBox>(reference, "deltaTTextBox");
                    deltaT.Text = "e";
                    Key(deltaT, "OnKeyPress", new KeyPressEventArgs('\r'));
                    deltaT.Text = "1";
                    Key(deltaT, "OnKeyPress", new KeyPressEventArgs('\r'));
                    Assert.Equal(new[] { Text(typeof(SetRefPoint), "InputCorrectValue"), Text(typeof(SetRefPoint), "TimeValueInvalid") }, answers.Messages);

                    // The replies and the null name are used in order: Yes to the first rename
                    // question, Cancel in the name dialog, OK to PatternNotSaved, No to the second
                    // rename question, and the default No to the save question.
                    answers.Replies.Enqueue(DialogResult.Yes);
                    answers.Names.Enqueue(null);
                    answers.Replies.Enqueue(DialogResult.OK);
                    answers.Replies.Enqueue(DialogResult.No);
                    ClickMenu(editor, "Save(&S)");
                };
                sequence.EditColumn(0);
                // GetRange(2, ...) skips the two reference-point messages, which stay in the list.
                Assert.Equal(new[] { Editor("PatternReferringAndConfirmRenaming", "ramp"), Editor("PatternNotSaved", "ramp"), Editor("PatternReferringAndConfirmRenaming", "ramp"), Editor("SavePattern.NlsMessage") },
                    answers.Messages.GetRange(2, answers.Messages.Count - 2));

                // column 2, first channel: its Untitled pattern gets no name
                answers.Messages.Clear();
                answers.WindowActions[typeof(WavePatternEditorForm)] = editor =>
                {
                    // The null name cancels naming the Untitled1 pattern; the following save
                    // question gets the default No.
                    answers.Names.Enqueue(null);
                    ClickMenu(editor, "Save(&S)");
                };
                sequence.EditPattern(1, 0);
                Assert.Equal(new[] { Editor("UntitledPatternNotSaved", "Untitled1"), Editor("SavePattern.NlsMessage") }, answers.Messages);
                // Neither save added a pattern, so only "ramp" is in the list.
                Assert.Equal(1, data.PatternList.Count);
            }
        }
    }
}
