/*
 * These tests cover how the editor's text fields and dialogs feed the model. Repeat counts typed
 * into a column's RepeatCountTextField or the RepeatCountDialog reach RepetitionList through a
 * RepeatCountProxy. Letters are refused with a message, and the old count is shown again. A count
 * still in the box is stored before the ALWaveform export starts, and NewPattern takes its name
 * from PatternNameEditDialog. Typing is simulated by setting a private box's text and moving the
 * focus away, and ModalAnswerer callbacks answer every modal form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.GuiModels;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Xunit;
using static Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests.PrivateMembers;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// The stand-ins of EasyEXPERT's GUI framework as the editor's own classes use them: the repeat count
    /// field bound to its RepeatCountProxy, the pattern name dialog, and the form's validation on closing.
    /// </summary>
    public class GuiFrameworkTests
    {
        /// <summary>Types text into the field's box and leaves it for another control, as a user does.</summary>
        private static void TypeAndLeave(Control field, string text, Control next)
        {
            // The field is a composite, and "textBox" is its private inner box, reached through
            // Field.
            TextBox box = Field<TextBox>(field, "textBox");
            box.Focus();
            box.Text = text;
            next.Focus();
            // Moving the focus and pumping messages lets the leave and validation events run,
            // which is when the tests expect a count to be stored or refused.
            Application.DoEvents();
        }

        /// <summary>The editor as the program starts it, shown, with one column (repeat count 1) inserted.</summary>
        private static AlwgEditorForm EditorWithAColumn(IAlwgData data)
        {
            AlwgEditorForm form = Program.CreateEditor(data);
            form.Show();
            // One inserted column starts with a repeat count of 1, and DoEvents lets its panel be
            // built.
            form.EditorUI.SequenceEditUI.InsertColumn();
            Application.DoEvents();
            return form;
        }

        private static RepeatCountTextField CountField(AlwgEditorForm form)
        {
            ColumnSelectionPanel panel = form.EditorUI.SequenceEditUI.SequencesPanel.Controls.OfType<ColumnSelectionPanel>().Single();
            return panel.Controls.OfType<RepeatCountTextField>().Single();
        }

        private static Control Insert(AlwgEditorForm form)
        {
            // The Insert button serves only as a control to move the focus to; it is never
            // clicked.
            return Field<Button>(form.EditorUI.SequenceEditUI, "insertButton");
        }

        [Fact]
        public void CountTypedIntoAColumnsField_IsStored_AndTheRepeatCountDialogShowsIt()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm form = EditorWithAColumn(data))
            {
                TypeAndLeave(CountField(form), "5", Insert(form));
                Assert.Equal(5, data.PatternSequenceList.RepetitionList[0]);

                // Column 0 is selected so that RepeatCount opens the dialog for it.
                form.EditorUI.SequenceEditUI.ColumnClicked(true, 0);
                string shown = null;
                using (new ModalAnswerer(dialog =>
                {
                    shown = ((RepeatCountDialog)dialog).Field.Text;
                    return DialogResult.Cancel;
                }))
                    form.EditorUI.SequenceEditUI.RepeatCount();
                Assert.Equal("5", shown);
            }
        }

        [Fact]
        public void LettersTypedAsARepeatCount_AreRefused_AndTheMessageShown_InTheColumnsFieldAndTheRepeatCountDialog()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm form = EditorWithAColumn(data))
            using (ModalAnswerer answerer = new ModalAnswerer(dialog =>
            {
                // One callback serves both the dialog, where it types "xyz" before OK, and the
                // message boxes that the refusals raise.
                if (dialog is RepeatCountDialog)
                    TypeAndLeave(((RepeatCountDialog)dialog).Field, "xyz", Field<Button>(dialog, "acceptButton"));
                return DialogResult.OK;
            }))
            {
                RepeatCountTextField field = CountField(form);
                TypeAndLeave(field, "abc", Insert(form));
                Assert.Equal(1, data.PatternSequenceList.RepetitionList[0]);
                Assert.Equal("1", field.Text);
                // The refused text stays at count 1, the field shows "1" again, and the one
                // message quotes "abc".
                Assert.Contains("abc", Assert.Single(answerer.Messages));

                form.EditorUI.SequenceEditUI.ColumnClicked(true, 0);
                form.EditorUI.SequenceEditUI.RepeatCount();
                Assert.Equal(1, data.PatternSequenceList.RepetitionList[0]);
                Assert.Contains("xyz", answerer.Messages.Last());
                // The dialog's refusal adds a second message, and the count still stays 1.
                Assert.Equal(2, answerer.Messages.Count);
            }
        }

        [Fact]
        public void RepeatCountField_ShowsTheCountAgainWheneverItsProxyAssertsAChange()
        {
            IAlwgPatternSequenceList sequences = Program.CreateData().PatternSequenceList;
            sequences.AddColumn(3);
            sequences.RepetitionList[0] = 4;
            sequences.RepetitionList[1] = 6;
            sequences.RepetitionList[2] = 4;
            using (Form form = new Form())
            {
                RepeatCountTextField field = new RepeatCountTextField();
                Button next = new Button();
                form.Controls.Add(field);
                form.Controls.Add(next);
                // The proxy covers columns 0 and 2, both set to 4, so the field shows 4.
                field.Proxy = new RepeatCountProxy(sequences.RepetitionList, new[] { 0, 2 });
                form.Show();
                Assert.Equal("4", field.Text);

                // 0 is stored in both columns as the least count, 1, which the field then shows.
                TypeAndLeave(field, "0", next);
                Assert.Equal(new[] { 1, 6, 1 }, new[] { sequences.RepetitionList[0], sequences.RepetitionList[1], sequences.RepetitionList[2] });
                Assert.Equal("1", field.Text);

                // Setting Indices makes the field read the count again, now column 1's 6.
                field.Proxy.Indices = new[] { 1 };
                Assert.Equal("6", field.Text);
            }
        }

        [Fact]
        public void ExportingTheALWaveform_FirstStoresTheCountStillBeingTyped()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm form = EditorWithAColumn(data))
            {
                TextBox box = Field<TextBox>(CountField(form), "textBox");
                box.Focus();
                // The text is set but the focus is never moved, so no leave event has stored 7
                // yet.
                box.Text = "7";
                int countWhenAsked = 0;
                using (new ModalAnswerer(dialog =>
                {
                    countWhenAsked = data.PatternSequenceList.RepetitionList[0];
                    return DialogResult.Cancel;
                }))
                    Field<MenuItem>(form, "menuItem_File_ExportALWaveform").PerformClick();
                // The count was already 7 when the first modal form opened, so the export stores
                // the pending text first.
                Assert.Equal(7, countWhenAsked);
            }
        }

        [Fact]
        public void NewPattern_TakesTheNameTypedIntoThePatternNameDialog()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm form = Program.CreateEditor(data))
            {
                form.Show();
                using (new ModalAnswerer(dialog =>
                {
                    if (dialog is PatternNameEditDialog)
                    {
                        // The name field is also a composite. Leaving it for the accept button
                        // stores "Pulse 1" before OK closes the dialog.
                        TypeAndLeave(Field<TextBoxStringField>(dialog, "textBoxStringField"), "Pulse 1", Field<Button>(dialog, "acceptButton"));
                        return DialogResult.OK;
                    }
                    if (ModalAnswerer.MessageOf(dialog) != null)
                        return DialogResult.No;
                    // The pattern editor that opens on the new pattern: closed later, out of the answerer's tick,
                    // so that the timer can answer the question its closing asks (save? No).
                    dialog.BeginInvoke((MethodInvoker)delegate { dialog.DialogResult = DialogResult.Cancel; });
                    return DialogResult.None;
                }))
                    form.EditorUI.PatternEditUI.NewPattern();
                Assert.Equal(1, data.PatternList.Count);
                // Exactly one pattern exists afterwards, under the typed name.
                Assert.Equal("Pulse 1", data.PatternList[0].Name);
            }
        }
    }
}
