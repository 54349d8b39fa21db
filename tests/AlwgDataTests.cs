/*
 * These tests drive the ALWG editor end to end. Each one builds data with Program.CreateData,
 * opens the form that Program.CreateEditor joins, and then acts on the pattern list view, its
 * context menu and the combo boxes of the sequence cells. It then checks that the IAlwgData model,
 * the list view texts and every cell's items agree. ModalAnswerer scopes answer the modal dialogs
 * and message boxes, each held in a using block around the call that opens them. Reflection
 * reaches protected event raisers and private members, so events can be fired the way the controls
 * raise them.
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
    /// The ALWG data behind the pattern list and the sequence cells, through PatternEditUI,
    /// SequenceEditUI and SequenceEditController as Program.CreateEditor joins them.
    /// </summary>
    public class AlwgDataTests
    {
        /// <summary>The editor on two channels with the given columns and patterns (pivots 0 s/0 V and 1 us/1 V).</summary>
        private static AlwgEditorForm Open(out IAlwgData data, int columns, params string[] patterns)
        {
            // Fresh data holds only the patterns added here, in the order of the params array.
            // Each pattern gets two pivots, so its shape ends at 1 us.
            data = Program.CreateData();
            foreach (string name in patterns)
            {
                // CreatePattern is followed by an explicit Add, so a pattern joins the list only
                // through the loop's Add call.
                IAlwgPattern pattern = data.PatternList.CreatePattern(name);
                ((IAlwgTimeAndVoltagePivotList)pattern.Shape).Add(0, 0, true);
                ((IAlwgTimeAndVoltagePivotList)pattern.Shape).Add(1e-6, 1, false);
                data.PatternList.Add(pattern);
            }
            // Columns are added before CreateEditor, so the editor builds a ColumnSelectionPanel
            // for each one. With 0 columns, as in the selection dialog test, there are no cells at
            // all.
            data.PatternSequenceList.AddColumn(columns);
            AlwgEditorForm form = Program.CreateEditor(data);
            // Showing the form gives the controls handles, which ListView.Bounds, focus and cursor
            // positions depend on.
            form.Show();
            return form;
        }

        /// <summary>Answers the New Pattern dialog with name (null: Cancel), message boxes with No, the pattern editor with Cancel.</summary>
        private static ModalAnswerer NameDialogAnswer(string name)
        {
            // The callback gets each modal form in turn, and its return value closes that form.
            // The pattern editor that NewPattern opens after the name dialog gets Cancel, and any
            // question its closing asks is answered No through MessageOf.
            return new ModalAnswerer(form =>
            {
                if (form is PatternNameEditDialog dialog)
                {
                    // A null name models the Cancel button, so no pattern is made and no message
                    // box follows; the theory expects 0 messages for it.
                    if (name == null)
                        return DialogResult.Cancel;
                    dialog.PatternName = name;
                    return DialogResult.OK;
                }
                return ModalAnswerer.MessageOf(form) != null ? DialogResult.No : DialogResult.Cancel;
            });
        }

        /// <summary>
        /// Walks depth first, yielding a control before its descendants. It is lazy, so it sees
        /// Controls as they are at enumeration time.
        /// </summary>
        private static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                    yield return found;
                // Recursion is needed because a cell's combo box sits inside the row container of
                // its column panel, not directly in the panel.
                foreach (T inner in Find<T>(child))
                    yield return inner;
            }
        }

        /// <summary>The combo box of a sequence cell.</summary>
        private static ComboBox Cell(AlwgEditorForm form, int column, int row)
        {
            // Single throws unless exactly one panel claims the column, so a lookup also checks
            // that the panels are numbered uniquely.
            ColumnSelectionPanel panel = Find<ColumnSelectionPanel>(form.EditorUI.SequenceEditUI.SequencesPanel).Single(p => p.Column == column);
            // panel[row] gives the row's container, which must hold exactly one combo box.
            return Find<ComboBox>(panel[row]).Single();
        }

        /// <summary>
        /// Two rows per column match the two channels Open sets up.
        /// </summary>
        private static IEnumerable<ComboBox> AllCells(AlwgEditorForm form, int columns)
        {
            for (int column = 0; column < columns; column++)
                for (int row = 0; row < 2; row++)
                    yield return Cell(form, column, row);
        }

        private static string[] Texts(ListView list) => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

        /// <summary>
        /// Entries are compared through ToString, so the default pattern's entry shows as "".
        /// </summary>
        private static string[] Items(ComboBox combo) => combo.Items.Cast<object>().Select(o => o.ToString()).ToArray();

        private static string[] Names(IAlwgPatternList list) => Enumerable.Range(0, list.Count).Select(i => list[i].Name).ToArray();

        /// <summary>
        /// An empty indices array throws at the FocusedItem line, because focus goes to the first
        /// index given.
        /// </summary>
        private static void Select(ListView list, params int[] indices)
        {
            foreach (int index in indices)
                list.Items[index].Selected = true;
            list.FocusedItem = list.Items[indices[0]];
        }

        /// <summary>Raises the list's AfterLabelEdit for the item, with the label its edit box hands on.</summary>
        private static LabelEditEventArgs AfterLabelEdit(ListView list, int index, string label)
        {
            LabelEditEventArgs e = new LabelEditEventArgs(index, label);
            // OnAfterLabelEdit is protected, so reflection is used to run the editor's handlers
            // without a real edit box.
            typeof(ListView).GetMethod("OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { e });
            // The args are returned so the caller can read the CancelEdit flag that the handler
            // set.
            return e;
        }

        /// <summary>Ends a label edit of the pattern list as the ListView does: AfterLabelEdit, then the new text unless cancelled.</summary>
        private static void EditLabel(ListView list, int index, string label)
        {
            list.FocusedItem = list.Items[index];
            LabelEditEventArgs e = AfterLabelEdit(list, index, label);
            // A ListView only applies the new text when the edit is not cancelled. Copying that
            // rule lets the tests see an unchanged list when a name is refused.
            if (!e.CancelEdit)
                list.Items[index].Text = label;
        }

        [Fact]
        public void NewPatternAppearsInTheListAndInEveryCellComboBox()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 2))
            {
                using (NameDialogAnswer("Pulse"))
                    form.EditorUI.PatternEditUI.NewPattern();

                Assert.Equal(new[] { "Pulse" }, Texts(form.EditorUI.PatternEditUI.PatternListView));
                IAlwgPattern pulse = data.PatternList["Pulse"];
                // A pattern made through NewPattern gets its own two-pivot shape ending at 1 ms,
                // unlike Open's 1 us patterns.
                Assert.Equal(2, pulse.Shape.Count);
                Assert.Equal(0.001, pulse.Shape.GetMaxTime());
                foreach (ComboBox cell in AllCells(form, 2))
                {
                    // Every cell lists the blank default entry first, then the patterns in list
                    // order, and the selection stays on the blank entry.
                    Assert.Equal(new[] { "", "Pulse" }, Items(cell));
                    Assert.Equal(0, cell.SelectedIndex);
                }
                // The sequence list is indexed [row][column], the reverse of Cell's (column, row),
                // so this reads row 1 of column 1.
                Assert.Same(data.PatternSequenceList.DefaultPattern, data.PatternSequenceList[1][1]);
            }
        }

        [Theory]
        [InlineData("PULSE", 1)]    // names compare without regard to case
        [InlineData("a*b", 1)]      // not a valid name
        [InlineData(null, 0)]       // dialog cancelled
        public void NewPatternKeepsTheListWhenTheNameIsTakenInvalidOrCancelled(string name, int messages)
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 1, "Pulse"))
            {
                using (ModalAnswerer answerer = NameDialogAnswer(name))
                {
                    form.EditorUI.PatternEditUI.NewPattern();
                    // Messages are counted inside the using block, while the answerer is still
                    // live: one for the taken or invalid name, none for Cancel.
                    Assert.Equal(messages, answerer.Messages.Count);
                }
                Assert.Equal(new[] { "Pulse" }, Names(data.PatternList));
                Assert.Equal(new[] { "Pulse" }, Texts(form.EditorUI.PatternEditUI.PatternListView));
                Assert.Equal(new[] { "", "Pulse" }, Items(Cell(form, 0, 0)));
            }
        }

        [Fact]
        public void ChoosingAPatternInACellStoresItInThatCell()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 2, "A", "B"))
            {
                IAlwgPatternSequenceList sequences = data.PatternSequenceList;
                // Index 2 is "B", after the blank entry and "A". Column 1, row 0 lands in
                // sequences[0][1].
                Cell(form, 1, 0).SelectedIndex = 2;
                Assert.Same(data.PatternList["B"], sequences[0][1]);
                Assert.Same(sequences.DefaultPattern, sequences[0][0]);
                Assert.Same(sequences.DefaultPattern, sequences[1][1]);

                // the blank first item is the default pattern again
                Cell(form, 1, 0).SelectedIndex = 0;
                // Picking the blank entry stores the shared DefaultPattern object, not a pattern
                // named "".
                Assert.Same(sequences.DefaultPattern, sequences[0][1]);
            }
        }

        [Fact]
        public void RenamingAPatternRenamesItInEveryComboBoxAndTheCellsKeepIt()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 2, "A", "B"))
            {
                IAlwgPattern a = data.PatternList["A"];
                // Index 1 is "A", stored at row 1, column 0.
                Cell(form, 0, 1).SelectedIndex = 1;

                EditLabel(form.EditorUI.PatternEditUI.PatternListView, 0, "Ramp");

                Assert.Equal(new[] { "Ramp", "B" }, Names(data.PatternList));
                // The cell still holds the same object after the rename, so cells refer to
                // patterns, not to their names.
                Assert.Same(a, data.PatternSequenceList[1][0]);
                // Lookup by name ignores case: "rAMP" finds the pattern now named "Ramp".
                Assert.Same(a, data.PatternList["rAMP"]);
                foreach (ComboBox cell in AllCells(form, 2))
                    Assert.Equal(new[] { "", "Ramp", "B" }, Items(cell));
                // The combo box keeps its selection on the renamed entry instead of losing it.
                Assert.Equal("Ramp", Cell(form, 0, 1).SelectedItem);
            }
        }

        [Theory]
        [InlineData("B")]       // the other pattern's name
        [InlineData("x?y")]     // not a valid name
        [InlineData("\n")]      // an empty name ended by Return, as Mono's edit box hands it on
        public void RenamingToATakenOrInvalidNameIsRefused(string label)
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 1, "A", "B"))
            {
                using (ModalAnswerer answerer = new ModalAnswerer(DialogResult.OK))
                {
                    EditLabel(form.EditorUI.PatternEditUI.PatternListView, 0, label);
                    // Every refused label raises exactly one message box, answered OK. After that,
                    // model, list and combo boxes all keep "A", "B".
                    Assert.Single(answerer.Messages);
                }
                Assert.Equal(new[] { "A", "B" }, Names(data.PatternList));
                Assert.Equal(new[] { "A", "B" }, Texts(form.EditorUI.PatternEditUI.PatternListView));
                Assert.Equal(new[] { "", "A", "B" }, Items(Cell(form, 0, 0)));
            }
        }

        [Fact]
        public void TheRightClickedPatternIsTheOneEditedOrRenamed_UnderTheNameTypedBeforeReturn()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 1, "A", "B"))
            {
                PatternEditUI patterns = form.EditorUI.PatternEditUI;
                ListView list = patterns.PatternListView;
                // as Mono's ListView leaves a right-click on B: B selected, the focus still on A
                list.Items[1].Selected = true;
                list.FocusedItem = list.Items[0];
                // The cursor is put over the centre of B before the popup opens. The test then
                // expects Edit to open B, not the focused A.
                Rectangle b = list.Items[1].Bounds;
                Cursor.Position = list.PointToScreen(new Point(b.X + b.Width / 2, b.Y + b.Height / 2));
                // OnPopup is protected, so it is invoked by reflection, as a right-click would
                // raise it.
                typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(list.ContextMenu, new object[] { EventArgs.Empty });

                string edited = null;
                using (new ModalAnswerer(dialog =>
                {
                    if (dialog is WavePatternEditorForm editor)
                        edited = editor[0].Wp.Name;
                    return ModalAnswerer.MessageOf(dialog) != null ? DialogResult.No : DialogResult.Cancel;
                }))
                    Field<MenuItem>(patterns, "menuItem_Edit").PerformClick();
                Assert.Equal("B", edited);

                // Mono's edit box ends the name with the Return that ended the edit
                Assert.True(AfterLabelEdit(list, 1, "Ramp\n").CancelEdit);
                Assert.Equal(new[] { "A", "Ramp" }, Names(data.PatternList));
                Assert.Equal(new[] { "A", "Ramp" }, Texts(list));
                Assert.Equal(new[] { "", "A", "Ramp" }, Items(Cell(form, 0, 0)));
            }
        }

        [Fact]
        public void CopyAndPasteOfTwoPatternsAddsACopyOfEach()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 1, "A", "B"))
            {
                PatternEditUI patterns = form.EditorUI.PatternEditUI;
                // Both patterns are selected and A has the focus, so the copy covers the
                // selection, not just the focused item.
                Select(patterns.PatternListView, 0, 1);
                patterns.CopyPattern();
                patterns.PastePattern();

                // Copies are appended after all originals, each named "Copy - " plus its
                // original's name.
                Assert.Equal(new[] { "A", "B", "Copy - A", "Copy - B" }, Names(data.PatternList));
                Assert.Equal(Names(data.PatternList), Texts(patterns.PatternListView));
                Assert.Equal(new[] { "", "A", "B", "Copy - A", "Copy - B" }, Items(Cell(form, 0, 1)));
                // The image list holds one thumbnail per pattern: 2 originals plus 2 copies.
                Assert.Equal(4, patterns.PatternImageList.Images.Count);

                // a copy has the pivots of its original, in a shape of its own
                IAlwgTimeAndVoltagePivotList copy = (IAlwgTimeAndVoltagePivotList)data.PatternList["Copy - A"].Shape;
                Assert.Equal(2, copy.Count);
                Assert.Equal(1e-6, copy[1].Time);
                Assert.Equal(1, copy[1].Voltage);
                Assert.False(copy[1].PulseSwitch);
                // Clearing the copy leaves A's two pivots, so a paste deep-copies the shape.
                copy.Clear();
                Assert.Equal(2, data.PatternList["A"].Shape.Count);

                // pasting again numbers the copies
                patterns.PastePattern();
                // The plain "Copy - " names are taken, so the second paste numbers its copies (2).
                // Skip(4) passes over the originals and the first copies.
                Assert.Equal(new[] { "Copy (2) - A", "Copy (2) - B" }, Names(data.PatternList).Skip(4).ToArray());
            }
        }

        [Fact]
        public void CutThenPasteBringsThePatternsBackUnderTheirOwnNames()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 2, "A", "B", "C"))
            {
                PatternEditUI patterns = form.EditorUI.PatternEditUI;
                IAlwgPatternSequenceList sequences = data.PatternSequenceList;
                // Index 1 is A at row 0, column 0, and index 3 is C at row 1, column 1; the list
                // is "", A, B, C.
                Cell(form, 0, 0).SelectedIndex = 1;
                Cell(form, 1, 1).SelectedIndex = 3;

                Select(patterns.PatternListView, 0, 1);
                patterns.CutPattern();

                Assert.Equal(new[] { "C" }, Names(data.PatternList));
                Assert.Equal(new[] { "C" }, Texts(patterns.PatternListView));
                // the cell that held the cut pattern falls back to the default pattern; the other keeps its own
                Assert.Same(sequences.DefaultPattern, sequences[0][0]);
                Assert.Equal(0, Cell(form, 0, 0).SelectedIndex);
                Assert.Same(data.PatternList["C"], sequences[1][1]);
                Assert.Equal("C", Cell(form, 1, 1).SelectedItem);
                // A cell that held neither A nor B also loses those entries, leaving the blank
                // entry and C.
                Assert.Equal(new[] { "", "C" }, Items(Cell(form, 1, 0)));

                // After the cut, A and B no longer exist, so pasting restores their own names
                // instead of "Copy - " names, appended after C.
                patterns.PastePattern();
                Assert.Equal(new[] { "C", "A", "B" }, Names(data.PatternList));
                Assert.Equal(new[] { "C", "A", "B" }, Texts(patterns.PatternListView));
                Assert.Equal(new[] { "", "C", "A", "B" }, Items(Cell(form, 0, 0)));
                // C's cell keeps C through both the cut and the paste, as the list around it
                // shrinks and grows.
                Assert.Equal("C", Cell(form, 1, 1).SelectedItem);
                Assert.Same(data.PatternList["C"], sequences[1][1]);
            }
        }

        [Fact]
        public void MovingAndDeletingColumnsCarriesTheCellsPatternsAndRepeatCounts()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 3, "A", "B"))
            {
                SequenceEditUI sequence = form.EditorUI.SequenceEditUI;
                IAlwgPatternSequenceList sequences = data.PatternSequenceList;
                IAlwgPattern a = data.PatternList["A"], b = data.PatternList["B"];
                // These picks put A at row 0 and B at row 1 of column 0, and A at row 1 of column
                // 2. Column 0 also gets a repeat count of 5.
                Cell(form, 0, 0).SelectedIndex = 1;
                Cell(form, 0, 1).SelectedIndex = 2;
                Cell(form, 2, 1).SelectedIndex = 1;
                sequences.RepetitionList[0] = 5;

                sequence.ColumnClicked(true, 0);
                // Column 0 swaps with column 1, and the cells and the repeat count 5 move with it.
                sequence.MoveColumnToRight();
                // The default pattern's name is "", so a blank entry here marks a default cell.
                Assert.Equal(new[] { "", "A", "" }, Enumerable.Range(0, 3).Select(c => sequences[0][c].Name).ToArray());
                Assert.Equal(new[] { "", "B", "A" }, Enumerable.Range(0, 3).Select(c => sequences[1][c].Name).ToArray());
                Assert.Equal(new[] { 1, 5, 1 }, new[] { sequences.RepetitionList[0], sequences.RepetitionList[1], sequences.RepetitionList[2] });
                Assert.Equal("A", Cell(form, 1, 0).SelectedItem);
                Assert.Equal("B", Cell(form, 1, 1).SelectedItem);
                Assert.Equal(0, Cell(form, 0, 1).SelectedIndex);

                sequence.ColumnClicked(false, 1);
                sequence.ColumnClicked(true, 0);
                // After the two clicks only column 0, now blank, is selected, so just it is
                // deleted. The old columns 1 and 2 shift left with their counts 5 and 1.
                sequence.DeleteColumn();
                Assert.Equal(2, sequences.SequenceLength);
                Assert.Same(a, sequences[0][0]);
                Assert.Same(b, sequences[1][0]);
                Assert.Same(a, sequences[1][1]);
                Assert.Equal(new[] { 5, 1 }, new[] { sequences.RepetitionList[0], sequences.RepetitionList[1] });
                Assert.Equal("B", Cell(form, 0, 1).SelectedItem);
                Assert.Equal("A", Cell(form, 1, 1).SelectedItem);
            }
        }

        [Fact]
        public void TheCellsOfADeletedColumnChangeNoCellWhenTheListChangesLater()
        {
            using (AlwgEditorForm form = Open(out IAlwgData data, 2, "B", "A"))
            {
                SequenceEditUI sequence = form.EditorUI.SequenceEditUI;
                // Index 2 is "A", since the list order is B, A. It lands at row 0 of column 1, the
                // column deleted next.
                Cell(form, 1, 0).SelectedIndex = 2;
                sequence.ColumnClicked(true, 1);
                sequence.DeleteColumn();
                // The inserted column takes the deleted one's place as column 1, with default
                // cells.
                sequence.InsertColumn();

                // cutting B moves A up in every combo box, the deleted column's too
                Select(form.EditorUI.PatternEditUI.PatternListView, 0);
                form.EditorUI.PatternEditUI.CutPattern();

                // The new column's cell stays default, so the deleted column's combo box, moving
                // from A's old index, writes nothing to the model.
                Assert.Same(data.PatternSequenceList.DefaultPattern, data.PatternSequenceList[0][1]);
                Assert.Equal(0, Cell(form, 1, 0).SelectedIndex);
            }
        }

        [Fact]
        public void PatternNameSelectionDialogListsThePatternsWithThumbnailsAndReturnsTheChosenOne()
        {
            // Accept on an empty list, where no item can have the focus, returns no name
            using (AlwgEditorForm empty = Open(out _, 0))
            using (PatternNameSelectionDialog dialog = new PatternNameSelectionDialog(empty.EditorUI.SequenceEditUI.AlwgData.PatternList, empty.EditorUI.PatternEditUI))
            {
                dialog.Show();
                ((Button)dialog.AcceptButton).PerformClick();
                // With no patterns there is no item to focus, so Accept leaves PatternName null
                // instead of throwing.
                Assert.Null(dialog.PatternName);
            }

            using (AlwgEditorForm form = Open(out IAlwgData data, 0, "A", "B"))
            using (PatternNameSelectionDialog dialog = new PatternNameSelectionDialog(form.EditorUI.SequenceEditUI.AlwgData.PatternList, form.EditorUI.PatternEditUI))
            {
                ListView list = Find<ListView>(dialog).Single();
                Assert.Equal(new[] { "A", "B" }, Texts(list));
                // Each item shows the thumbnail at its own position: item i uses image i.
                Assert.Equal(2, list.LargeImageList.Images.Count);
                Assert.Equal(new[] { 0, 1 }, list.Items.Cast<ListViewItem>().Select(i => i.ImageIndex).ToArray());

                DialogResult result;
                using (new ModalAnswerer(f =>
                {
                    // The answerer runs while ShowDialog is open. It focuses B and clicks Accept
                    // itself, and returns None so the button decides the result.
                    list.FocusedItem = list.Items[1];
                    ((Button)f.AcceptButton).PerformClick();
                    return DialogResult.None;
                }))
                    result = dialog.ShowDialog(form);
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("B", dialog.PatternName);
            }
        }
    }
}
