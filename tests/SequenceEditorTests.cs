/*
 * Uses the sequence editor as a user would and, after each action, compares the columns held in
 * the data with the columns on the screen. The Editor helper builds the data from column strings
 * and shows the form. Stored reads the data back in the same string form, Shown reads the
 * on-screen panels, and most tests assert the two are equal. Raise invokes protected Control
 * handlers through reflection. Raise and Click both pump messages with Application.DoEvents, so
 * queued updates are applied before anything is asserted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Xunit;
using static Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests.PrivateMembers;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// The sequence editor (SequenceEditUI joined to SequenceEditController by Program.CreateEditor)
    /// used as a user would: buttons, clicks on column numbers, fields and dialogs.
    /// A column is written "PG11 pattern/PG12 pattern*repeat count", e.g. "A/B*3" ("" is the default pattern).
    /// </summary>
    public class SequenceEditorTests
    {
        /// <summary>
        /// The colour of a clicked (selected) column panel; panels that are not selected are
        /// checked to be Silver.
        /// </summary>
        private static readonly Color SelectedColour = Color.FromArgb(128, 255, 255);

        /// <summary>
        /// Owns the shown editor form and its data; disposing it disposes the form.
        /// </summary>
        private sealed class Editor : IDisposable
        {
            public readonly IAlwgData Data = Program.CreateData();
            public readonly AlwgEditorForm Form;

            /// <summary>
            /// Starts the editor, then puts patterns A, B, C and the given columns in its data and
            /// brings the views in line as the form does after an ALWaveform import.
            /// </summary>
            public Editor(params string[] columns)
            {
                // The form is shown and its messages pumped before the data is filled in, so the
                // views are then brought up to date from data that changed under them.
                Form = Program.CreateEditor(Data);
                Form.Show();
                Application.DoEvents();
                // A, B and C are created empty and added to the pattern list.
                foreach (string name in new[] { "A", "B", "C" })
                    Data.PatternList.Add(Data.PatternList.CreatePattern(name));
                IAlwgPatternSequenceList sequences = Data.PatternSequenceList;
                sequences.AddColumn(columns.Length);
                for (int c = 0; c < columns.Length; c++)
                {
                    string[] parts = columns[c].Split('*');
                    string[] cells = parts[0].Split('/');
                    for (int row = 0; row < cells.Length; row++)
                        sequences[row][c] = cells[row] == "" ? sequences.DefaultPattern : Data.PatternList[cells[row]];
                    sequences.RepetitionList[c] = int.Parse(parts[1]);
                }
                // The same updates the form does after an ALWaveform import; AssertSynchronize is
                // then called on the editor UI.
                Form.EditorUI.PatternEditUI.UpdateView(true);
                Ui.UpdateView();
                Form.EditorUI.AssertSynchronize();
                Application.DoEvents();
            }

            public SequenceEditUI Ui { get { return Form.EditorUI.SequenceEditUI; } }

            public Button Button(string name) { return Field<Button>(Ui, name); }

            public MenuItem Menu(string name) { return Field<MenuItem>(Ui, name); }

            public ColumnSelectionPanel[] Panels
            {
                // Sorted by Left, so index 0 is the leftmost column on the screen whatever order
                // the Controls collection holds.
                get { return Ui.SequencesPanel.Controls.OfType<ColumnSelectionPanel>().OrderBy(p => p.Left).ToArray(); }
            }

            /// <summary>The columns in the data.</summary>
            public string[] Stored()
            {
                // Uses rows 0 and 1 only, one string per column up to SequenceLength.
                IAlwgPatternSequenceList s = Data.PatternSequenceList;
                return Enumerable.Range(0, s.SequenceLength)
                    .Select(c => s[0][c].Name + "/" + s[1][c].Name + "*" + s.RepetitionList[c]).ToArray();
            }

            /// <summary>The columns on the screen, left to right, after checking that they are numbered 1, 2, ...</summary>
            public string[] Shown()
            {
                ColumnSelectionPanel[] panels = Panels;
                for (int i = 0; i < panels.Length; i++)
                    Assert.Equal((i + 1).ToString(), panels[i].Controls.OfType<Label>().Single().Text);
                // p[0] and p[1] are the two cells of the column; the count comes from the column's
                // RepeatCountTextField.
                return panels.Select(p => Combo(p[0]).Text + "/" + Combo(p[1]).Text + "*" + CountField(p).Text).ToArray();
            }

            /// <summary>Clicks the number of each given column (0-based), as the user selects columns.</summary>
            public void ClickNumbers(params int[] columns)
            {
                foreach (int c in columns)
                    Raise(Panels[c].Controls.OfType<Label>().Single(), "OnClick");
            }

            public void Dispose()
            {
                Form.Dispose();
            }
        }

        private static void Raise(Control control, string method)
        {
            // Calls the protected handler, e.g. OnClick, through reflection with EventArgs.Empty,
            // then lets the resulting messages run.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        private static ComboBox Combo(PatternNameSelectionPanel cell)
        {
            // The private comboBox inside the cell's single PatternNameSelectionComboBox holds the
            // shown pattern name.
            return Field<ComboBox>(cell.Controls.OfType<PatternNameSelectionComboBox>().Single(), "comboBox");
        }

        private static RepeatCountTextField CountField(ColumnSelectionPanel panel)
        {
            return panel.Controls.OfType<RepeatCountTextField>().Single();
        }

        private static void Click(Button button)
        {
            button.PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Lazily yields every descendant, each before its own children, at any depth.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        [Fact]
        public void InsertColumn_AddsAColumnAfterTheSelectedOneOrAtTheEnd()
        {
            using (Editor e = new Editor("A/B*2", "C/*3"))
            {
                Click(e.Button("insertButton"));
                Assert.Equal(new[] { "A/B*2", "C/*3", "/*1" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());

                e.ClickNumbers(0);
                // With column 0 selected the new column goes directly after it, and the selection
                // and its colour stay on column 0.
                Click(e.Button("insertButton"));
                Assert.Equal(new[] { "A/B*2", "/*1", "C/*3", "/*1" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());
                Assert.Equal(new object[] { 0 }, e.Ui.ClickedColumns.ToArray());
                Assert.Equal(SelectedColour, e.Panels[0].BackColor);
                Assert.NotEqual(SelectedColour, e.Panels[1].BackColor);
            }
        }

        [Fact]
        public void InsertColumn_ScrollsTheNewColumnIntoView()
        {
            // Six columns are added, so the inserted seventh only becomes visible after scrolling:
            // the view must have moved right and the last panel must lie inside the display area.
            using (Editor e = new Editor("A/B*1", "A/B*1", "A/B*1", "A/B*1", "A/B*1", "A/B*1"))
            {
                Click(e.Button("insertButton"));
                SequenceEditPanel view = e.Ui.SequencesPanel;
                Rectangle last = e.Panels.Last().Bounds;
                Assert.True(view.ViewOffset.X > 0);
                Assert.True(last.Left >= 0 && last.Right <= view.DisplayRectangle.Right, last + " outside " + view.DisplayRectangle);

                // Inserting after column 0 scrolls back to the start, and the first panel sits at
                // the offset of column 0.
                e.ClickNumbers(0);
                Click(e.Button("insertButton"));
                Assert.Equal(0, view.ViewOffset.X);
                Assert.Equal(ColumnSelectionPanel.GetOffsetX(0), e.Panels[0].Left);
            }
        }

        [Fact]
        public void ClickingColumnNumbers_ColoursThemAndEnablesTheColumnButtons()
        {
            using (Editor e = new Editor("A/B*1", "B/C*2", "C/A*3"))
            {
                // The flags are read in this order: insert, delete, left, right, then the repeat
                // count menu item.
                string[] buttons = { "insertButton", "deleteButton", "leftButton", "rightButton" };
                Func<bool[]> enabled = () => buttons.Select(b => e.Button(b).Enabled)
                    .Concat(new[] { e.Menu("contextMenu_RepeatCount").Enabled }).ToArray();
                Assert.Equal(new[] { true, false, false, false, false }, enabled());

                // With only the first column selected, left is disabled.
                e.ClickNumbers(0);
                Assert.Equal(SelectedColour, e.Panels[0].BackColor);
                Assert.Equal(new[] { true, true, false, true, true }, enabled());

                e.ClickNumbers(2);
                Assert.Equal(new[] { true, true, true, true, true }, enabled());

                // Columns 0, 1 and 2 are now all selected, and left and right are both disabled.
                e.ClickNumbers(1);
                Assert.Equal(new[] { true, true, false, false, true }, enabled());

                // Clicking 0 and 1 again deselects them and leaves only column 2, the last one, so
                // right is disabled.
                e.ClickNumbers(0, 1);
                Assert.Equal(new object[] { 2 }, e.Ui.ClickedColumns.ToArray());
                Assert.Equal(Color.Silver, e.Panels[0].BackColor);
                Assert.Equal(new[] { true, true, true, false, true }, enabled());

                // A click on the empty sequences panel clears the selection and turns every panel
                // back to Silver.
                Raise(e.Ui.SequencesPanel, "OnClick");
                Assert.Empty(e.Ui.ClickedColumns);
                Assert.Equal(Color.Silver, e.Panels[2].BackColor);
                Assert.Equal(new[] { true, false, false, false, false }, enabled());
            }
        }

        [Fact]
        public void MoveColumn_CarriesItsPatternsAndRepeatCount()
        {
            using (Editor e = new Editor("A/B*2", "C/*3", "/A*4"))
            {
                // Moving column 0 right swaps it with column 1, its patterns and count travel with
                // it, and the selection follows it to index 1.
                e.ClickNumbers(0);
                Click(e.Button("rightButton"));
                Assert.Equal(new[] { "C/*3", "A/B*2", "/A*4" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());
                Assert.Equal(new object[] { 1 }, e.Ui.ClickedColumns.ToArray());
                Assert.Equal(SelectedColour, e.Panels[1].BackColor);
                Assert.Equal(Color.Silver, e.Panels[0].BackColor);

                // With columns 1 and 2 selected, left moves both one place; the selection becomes
                // {0, 1}, and left is disabled at the start.
                e.ClickNumbers(2);
                Click(e.Button("leftButton"));
                Assert.Equal(new[] { "A/B*2", "/A*4", "C/*3" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());
                Assert.Equal(new object[] { 0, 1 }, e.Ui.ClickedColumns.ToArray());
                Assert.False(e.Button("leftButton").Enabled);
            }
        }

        [Fact]
        public void DeleteColumn_RemovesTheSelectedColumns()
        {
            using (Editor e = new Editor("A/B*2", "C/*3", "/A*4", "B/B*5"))
            {
                // Columns 1 and 3 are removed together; with two columns left, the panel pool has
                // no panel for index 2.
                e.ClickNumbers(1, 3);
                Click(e.Button("deleteButton"));
                Assert.Equal(new[] { "A/B*2", "/A*4" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());
                Assert.Empty(e.Ui.ClickedColumns);
                Assert.False(e.Button("deleteButton").Enabled);
                Assert.Null(Field<ColumnSelectionPanelPool>(e.Ui, "columnPanels").FindColumn(2));
            }
        }

        [Fact]
        public void RepeatCountField_ChangesTheCountOfItsColumn()
        {
            using (Editor e = new Editor("A/B*2", "C/*3"))
            {
                // Typing 17 into column 1's field and calling UpdateRepeatCount stores the count;
                // the later move shows it travels with the column.
                TextBox box = Field<TextBox>(CountField(e.Panels[1]), "textBox");
                box.Focus();
                box.Text = "17";
                e.Ui.UpdateRepeatCount();
                Application.DoEvents();
                Assert.Equal(new[] { "A/B*2", "C/*17" }, e.Stored());

                e.ClickNumbers(1);
                Click(e.Button("leftButton"));
                Assert.Equal(new[] { "C/*17", "A/B*2" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());
            }
        }

        [Fact]
        public void RepeatCountDialog_SetsTheCountOfEverySelectedColumn_AndCancelKeepsThem()
        {
            using (Editor e = new Editor("A/B*2", "C/*3", "/A*4"))
            {
                e.ClickNumbers(0, 2);
                // Curried: text and result give a callback that types text into the dialog's field
                // and moves focus to the accept button so that the field's validation runs, then
                // returns result.
                Func<string, DialogResult, Func<Form, DialogResult>> answer = (text, result) => form =>
                {
                    RepeatCountDialog dialog = (RepeatCountDialog)form;
                    Field<TextBox>(dialog.Field, "textBox").Text = text;
                    Field<Button>(dialog, "acceptButton").Focus(); // the typed count is validated
                    return result;
                };
                // OK applies 9 to both selected columns 0 and 2 and leaves column 1 alone; the
                // Cancel below keeps every count.
                using (ModalAnswerer m = new ModalAnswerer(answer("9", DialogResult.OK)))
                    e.Ui.RepeatCount();
                Assert.Equal(new[] { "A/B*9", "C/*3", "/A*9" }, e.Stored());
                Assert.Equal(e.Stored(), e.Shown());

                using (ModalAnswerer m = new ModalAnswerer(answer("5", DialogResult.Cancel)))
                    e.Ui.RepeatCount();
                Assert.Equal(new[] { "A/B*9", "C/*3", "/A*9" }, e.Stored());
            }
        }

        [Fact]
        public void DoubleClickingAColumn_OpensThePatternEditorWithAGraphPerChannel_AndACellButtonForThatCell()
        {
            using (Editor e = new Editor("A/B*2", "C/*3"))
            {
                List<int> graphs = new List<int>();
                Func<Form, DialogResult> answer = form =>
                {
                    if (form is WavePatternEditorForm)
                    {
                        graphs.Add(Descendants(form).OfType<WavePatternEditors>().Count());
                        // closed after this timer tick, so that the tick answers the question that closing asks
                        form.BeginInvoke(new MethodInvoker(() => form.DialogResult = DialogResult.Cancel));
                        return DialogResult.None;
                    }
                    return DialogResult.No; // do not save
                };
                using (ModalAnswerer m = new ModalAnswerer(answer))
                {
                    // Double-clicking column 1 ("C/") opens one graph per channel, 2; the cell
                    // button of column 0, row 1 opens 1. Both questions get No, so the data is
                    // unchanged.
                    Raise(e.Panels[1], "OnDoubleClick");
                    Button cellButton = Field<Button>(e.Panels[0][1].Controls.OfType<PatternNameSelectionComboBox>().Single(), "button");
                    cellButton.PerformClick();
                    Application.DoEvents();
                }
                Assert.Equal(new[] { 2, 1 }, graphs);
                Assert.Equal(new[] { "A/B*2", "C/*3" }, e.Stored());
            }
        }

        [Fact]
        public void InsertColumn_StopsAt512Columns()
        {
            // Starting two columns short, inserting with columns 0 and 3 selected adds one after
            // each and reaches MAX_COLUMNS, which disables the button and menu item. A direct
            // InsertColumn call then adds nothing, and deleting a column re-enables insert.
            using (Editor e = new Editor(Enumerable.Repeat("A/*1", SequenceEditController.MAX_COLUMNS - 2).ToArray()))
            {
                e.ClickNumbers(0);
                e.ClickNumbers(3);
                Click(e.Button("insertButton")); // two selected columns, room for both
                Assert.Equal(SequenceEditController.MAX_COLUMNS, e.Stored().Length);
                Assert.False(e.Button("insertButton").Enabled);
                Assert.False(e.Menu("contextMenu_InsertColumn").Enabled);

                e.Ui.InsertColumn();
                Assert.Equal(SequenceEditController.MAX_COLUMNS, e.Stored().Length);
                Assert.Equal(SequenceEditController.MAX_COLUMNS, e.Panels.Length);

                e.ClickNumbers(0);
                Click(e.Button("deleteButton"));
                Assert.True(e.Button("insertButton").Enabled);
            }
        }

        [Fact]
        public void ScrollingTheSequences_KeepsTheChannelNamesBesideTheirRows()
        {
            using (Editor e = new Editor("A/B*2", "C/*3", "/A*4", "B/B*5"))
            {
                SequenceEditPanel view = e.Ui.SequencesPanel;
                // At this height not all rows fit, so both scroll bars exist; setting their values
                // must move the view to (190, 80).
                view.Height = 150; // a window too low for both rows
                Application.DoEvents();
                view.Controls.OfType<VScrollBar>().Single().Value = 80;
                view.Controls.OfType<HScrollBar>().Single().Value = 190;
                Application.DoEvents();
                Assert.Equal(new Point(190, 80), view.ViewOffset);

                ChannelEditPanel channels = Field<ChannelEditPanel>(e.Ui, "channelsPanel");
                ColumnSelectionPanel first = e.Panels[1];
                // After the horizontal scroll, Panels[1] is expected at the left edge of the
                // display area at column 0's offset.
                Assert.Equal(view.DisplayRectangle.Left + ColumnSelectionPanel.GetOffsetX(0), first.Left);
                foreach (int row in new[] { 0, 1 })
                {
                    // Each channel label must lie within one pixel of its row's top, compared in
                    // screen coordinates, so the names follow the vertical scroll.
                    Label name = channels.Controls.OfType<Label>().Single(l => l.Text == (row == 0 ? "PG11" : "PG12"));
                    int nameTop = channels.PointToScreen(name.Location).Y;
                    int rowTop = first.PointToScreen(first[row].Location).Y;
                    Assert.InRange(nameTop - rowTop, -1, 1);
                }
            }
        }

        [Fact]
        public void SynchronizingWithOtherData_EditsThatData_AndEnablesItsALWaveformFileItems()
        {
            // A form built with null, wired by hand to a proxy over data without channels; opening
            // the File menu leaves the ALWaveform import item disabled.
            IAlwgData none = new AlwgData(); // a host's data with no channels
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm form = new AlwgEditorForm(null))
            {
                IAlwgDataProxy proxy = new IAlwgDataProxy(none);
                form.EditorUI.PatternEditUI.Initialize(proxy.PatternList);
                SequenceEditController controller = new SequenceEditController(proxy, form.EditorUI.SequenceEditUI, form.EditorUI.PatternEditUI);
                MenuItem import = Field<MenuItem>(form, "menuItem_File_ImportALWaveform");
                Field<MenuItem>(form, "menuItem_File").PerformClick();
                Assert.False(import.Enabled);

                // After Synchronize, an inserted column goes into the new data and not into the
                // old one, and the import item is enabled the next time the File menu opens.
                controller.Synchronize(new IAlwgDataProxy(data));
                form.EditorUI.SequenceEditUI.InsertColumn();
                Assert.Equal(1, data.PatternSequenceList.SequenceLength);
                Assert.Equal(0, none.PatternSequenceList.SequenceLength);
                Field<MenuItem>(form, "menuItem_File").PerformClick();
                Assert.True(import.Enabled);
            }
        }
    }
}
