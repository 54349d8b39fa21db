/*
 * Exercises the Pattern Editor at three levels: the undo/redo list that follows WavePatternClass
 * edits and raises enable and disable events, the pivot rules of WavePatternClass and
 * PivotListClass checked on small patterns, and the full editor opened through Program.CreateData
 * and Program.CreateEditor. Shapes are compared as strings built by Shape and Table, each number
 * printed by G, so rounding below six significant digits cannot fail a comparison. The window
 * tests go through Run, which uses ModalAnswerer to answer name dialogs, hand the open Pattern
 * Editor to a callback and then close it. Private controls and menus are reached through
 * PrivateMembers.Field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Xunit;
using static Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests.PrivateMembers;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// The Pattern Editor: its undo/redo (WavePatternListClass, WavePatternMemento), the rules by
    /// which WavePatternClass inserts, moves and deletes pivots, and the editor window as the
    /// program opens it. A shape is written "time:level ..." (e.g. "0:0 0.0005:1 0.001:0").
    /// </summary>
    public class PatternEditorTests
    {
        #region Helpers
        /// <summary>
        /// Builds a pattern named "A" from alternating time and level values, e.g. Pattern(0, 0,
        /// 0.001, 0) gives pivots at 0 s and 1 ms, both at level 0. It is built before any undo
        /// list is attached, so these pivots are the starting state that the undo tests return to.
        /// An odd count of numbers throws IndexOutOfRangeException on the last pair.
        /// </summary>
        private static WavePatternClass Pattern(params double[] timeLevel)
        {
            WavePatternClass wp = new WavePatternClass("A", null);
            // The constructor may already give the pattern pivots; clearing first leaves only the
            // ones passed in.
            wp.clear();
            for (int i = 0; i < timeLevel.Length; i += 2)
                wp.addPivot(new Pivot(new Voltage(timeLevel[i + 1]), new Time(timeLevel[i]), true));
            return wp;
        }

        /// <summary>
        /// A pivot at time seconds and the given level, with the same true flag that Pattern uses;
        /// tests pass it to insertPivot, movePivot and movePivotByTable.
        /// </summary>
        private static Pivot At(double time, double level)
        {
            return new Pivot(new Voltage(level), new Time(time), true);
        }

        /// <summary>
        /// Six significant digits in the invariant culture: 0.00025 prints as "0.00025", 1e-8 as
        /// "1E-08", and 0.0005 carrying a rounding error still prints as "0.0005". The expected
        /// shapes in the tests are written in this form.
        /// </summary>
        private static string G(double d)
        {
            return d.ToString("G6", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each pivot as time:level, space-separated in index order, so "0:0 0.001:0" is a
        /// two-pivot pattern at level 0; an empty pattern gives an empty string.
        /// </summary>
        private static string Shape(WavePatternClass wp)
        {
            return string.Join(" ", Enumerable.Range(0, wp.Count).Select(i => G(wp[i].Time.T) + ":" + G(wp[i].Level.L)));
        }

        /// <summary>
        /// The same text for a pattern held in the data, read through its Shape, so that what the
        /// editor saved can be compared with what it showed.
        /// </summary>
        private static string Shape(IAlwgPattern pattern)
        {
            IAlwgPatternShape s = pattern.Shape;
            return string.Join(" ", Enumerable.Range(0, s.Count).Select(i => G(s[i].Time) + ":" + G(s[i].Voltage)));
        }

        /// <summary>The undo/redo list of one pattern, with the enabling events it raises.</summary>
        private static WavePatternListClass Listen(List<string> events, params WavePatternClass[] patterns)
        {
            WavePatternListClass list = new WavePatternListClass();
            foreach (WavePatternClass wp in patterns)
                list.addWavePattern(wp);
            // The handlers are attached after the patterns are added, so the list records only
            // events raised by later edits, undo, redo and clearing.
            list.undoEnable += () => events.Add("undo on");
            list.undoDisable += () => events.Add("undo off");
            list.redoEnable += () => events.Add("redo on");
            list.redoDisable += () => events.Add("redo off");
            return list;
        }

        /// <summary>
        /// Calls Control's protected method of that name whose one parameter has e's exact runtime
        /// type, as if the user caused the event. If the name or the argument type does not match,
        /// GetMethod returns null and Invoke throws NullReferenceException.
        /// </summary>
        private static void Raise(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        private static void Mouse(Control c, string method, Point p)
        {
            // One left-button press at p, in the control's own client coordinates, with no wheel
            // delta.
            Raise(c, method, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        /// <summary>
        /// Depth-first search of the control tree for the first Button whose Text equals text. A
        /// nested match is found through its container, and null comes back only when no Button
        /// anywhere has that text.
        /// </summary>
        private static Button ButtonOf(Control root, string text)
        {
            foreach (Control c in root.Controls)
            {
                if (c is Button && c.Text == text)
                    return (Button)c;
                Button b = ButtonOf(c, text);
                if (b != null)
                    return b;
            }
            return null;
        }

        /// <summary>The rows of a table editor as "time:level".</summary>
        private static string Table(WavePatternTableEditor te)
        {
            // Reads the editor's private DataTable. Time and Level are cast to double, so a row
            // with DBNull in either would throw here.
            DataTable t = Field<DataTable>(te, "table");
            return string.Join(" ", t.Rows.Cast<DataRow>().Select(r => G((double)r["Time"]) + ":" + G((double)r["Level"])));
        }

        /// <summary>
        /// Opens modal windows through action and answers them: name dialogs get the next name,
        /// the Pattern Editor is handed to edit and then closed, message boxes (save?) are answered Yes.
        /// A failure inside edit is thrown again once the windows are closed.
        /// </summary>
        private static List<string> Run(Action action, Action<WavePatternEditorForm> edit, params string[] names)
        {
            // Holds an exception thrown by edit. Catching it there lets the finally still close
            // the editor, and Run throws it again, wrapped, once action has returned.
            Exception failure = null;
            // Name dialogs take these names in the given order. A dialog beyond the last name
            // makes Dequeue throw InvalidOperationException inside the answer.
            Queue<string> queue = new Queue<string>(names);
            using (ModalAnswerer m = new ModalAnswerer(form =>
            {
                if (form is PatternNameEditDialog)
                {
                    ((PatternNameEditDialog)form).PatternName = queue.Dequeue();
                    return DialogResult.OK;
                }
                if (form is WavePatternEditorForm)
                {
                    // Edit and close outside the answerer's tick, so that it can answer the save question.
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        try { edit((WavePatternEditorForm)form); }
                        catch (Exception e) { failure = e; }
                        finally { form.DialogResult = DialogResult.Cancel; }
                    });
                    // None leaves the editor open. The delegate posted above sets Cancel after
                    // edit, and the save question that closing raises reaches the Yes branch below
                    // on a later tick.
                    return DialogResult.None;
                }
                return DialogResult.Yes;
            }))
            {
                // action returns only once its modal windows are closed, because their message
                // loop runs inside it while the timer ticks.
                action();
                if (failure != null)
                    throw new Exception("in the Pattern Editor", failure);
                // The texts of the message boxes shown during the run, in the order they appeared.
                return m.Messages;
            }
        }
        #endregion

        #region Undo and redo
        [Fact]
        public void UndoAndRedoStepThroughTheEditsAndEnableTheirButtons()
        {
            // Three edits follow: an insert at 0.5 ms with level 1, a table move of that pivot to
            // 0.4 ms with level 2, and its deletion.
            WavePatternClass wp = Pattern(0, 0, 0.001, 0);
            List<string> events = new List<string>();
            WavePatternListClass list = Listen(events, wp);

            wp.insertPivot(At(0.0005, 1));
            // The first recorded edit turns undo on and reports redo off.
            Assert.Equal(new[] { "undo on", "redo off" }, events);
            wp.movePivotByTable(1, At(0.0004, 2));
            wp.deletePivot(1);
            Assert.Equal("0:0 0.001:0", Shape(wp));

            events.Clear();
            // Each undo steps back one edit; after the first, both directions are enabled.
            list.undo();
            Assert.Equal("0:0 0.0004:2 0.001:0", Shape(wp));
            Assert.Equal(new[] { "undo on", "redo on" }, events);
            list.undo();
            Assert.Equal("0:0 0.0005:1 0.001:0", Shape(wp));
            events.Clear();
            // The third undo reaches the starting shape, so undo turns off while redo stays on.
            list.undo();
            Assert.Equal("0:0 0.001:0", Shape(wp));
            Assert.Equal(new[] { "undo off", "redo on" }, events);
            // An undo with no step left changes nothing.
            list.undo();
            Assert.Equal("0:0 0.001:0", Shape(wp));

            // Two redos replay the insert and the move.
            list.redo();
            list.redo();
            Assert.Equal("0:0 0.0004:2 0.001:0", Shape(wp));
            events.Clear();
            // The last redo replays the deletion and turns redo off.
            list.redo();
            Assert.Equal("0:0 0.001:0", Shape(wp));
            Assert.Equal(new[] { "undo on", "redo off" }, events);
            // A redo with no step left changes nothing.
            list.redo();
            Assert.Equal("0:0 0.001:0", Shape(wp));
        }

        [Fact]
        public void AnEditAfterUndoDropsTheRedoStepsAndClearingDisablesBoth()
        {
            WavePatternClass wp = Pattern(0, 0, 0.001, 0);
            List<string> events = new List<string>();
            WavePatternListClass list = Listen(events, wp);
            wp.insertPivot(At(0.0005, 1));
            list.undo();

            events.Clear();
            // An edit after the undo turns undo on and redo off. The undone insert at 0.5 ms is
            // dropped, so the redo below leaves the shape as it is.
            wp.insertPivot(At(0.0002, 3));
            Assert.Equal(new[] { "undo on", "redo off" }, events);
            list.redo();
            Assert.Equal("0:0 0.0002:3 0.001:0", Shape(wp));

            events.Clear();
            // Clearing turns both directions off, and a later undo leaves the shape as it is.
            list.clearUndoRedo();
            Assert.Equal(new[] { "undo off", "redo off" }, events);
            list.undo();
            Assert.Equal("0:0 0.0002:3 0.001:0", Shape(wp));
        }

        [Fact]
        public void EachStepRestoresItsOwnPatternAndRestoringIsNotRecorded()
        {
            WavePatternClass a = Pattern(0, 0, 0.001, 0);
            WavePatternClass b = Pattern(0, 1, 0.001, 2, 0.002, 1);
            List<string> events = new List<string>();
            WavePatternListClass list = Listen(events, a, b);
            // Two edits on two patterns: a's insert first, then b's delete of its 1 ms pivot.
            a.insertPivot(At(0.0005, 2));
            b.deletePivot(1);

            // Undo follows the order of edits across both patterns: b's delete is undone first,
            // and a keeps its inserted pivot until the next undo.
            list.undo();
            Assert.Equal("0:1 0.001:2 0.002:1", Shape(b));
            Assert.Equal("0:0 0.0005:2 0.001:0", Shape(a));
            list.undo();
            Assert.Equal("0:0 0.001:0", Shape(a));
            events.Clear();
            // A third undo, with nothing left, raises no events and changes neither pattern, so
            // the restores themselves were not recorded as steps.
            list.undo();
            Assert.Empty(events);
            Assert.Equal("0:0 0.001:0", Shape(a));
            Assert.Equal("0:1 0.001:2 0.002:1", Shape(b));

            // Redo replays a's insert, then b's delete, in the order they were first made.
            list.redo();
            list.redo();
            Assert.Equal("0:0 0.0005:2 0.001:0", Shape(a));
            Assert.Equal("0:1 0.002:1", Shape(b));
        }
        #endregion

        #region Pivot rules
        [Fact]
        public void InsertionKeepsPivotsInOrderAndWithinTheLimits()
        {
            WavePatternClass wp = Pattern(0, 0, 0.001, 0);
            List<int> inserted = new List<int>();
            wp.pivotInserted += (p, index) => inserted.Add(index);

            // The reported indices are 1, 1 and 3. 0.5 ms goes between the two ends; 0.25 ms goes
            // before it, also at 1; 0.7 ms follows 0, 0.25 ms and 0.5 ms, at 3.
            wp.insertPivot(At(0.0005, 1));
            wp.insertPivot(At(0.00025, 55));
            wp.insertPivot(At(0.0007, -50));
            Assert.Equal(new[] { 1, 1, 3 }, inserted);
            // Levels are clamped to the range -40 to 40: 55 is stored as 40 and -50 as -40.
            Assert.Equal("0:0 0.00025:40 0.0005:1 0.0007:-40 0.001:0", Shape(wp));

            // Closer than the 10 ns resolution to the left pivot: put 10 ns after it.
            wp.insertPivot(At(5e-9, 0));
            Assert.Equal(1e-8, wp[1].Time.T, 12);
            // No room for a pivot between two that are less than 20 ns apart.
            Assert.False(wp.enableAdd(1));
            // By these results enableAdd(i) concerns the segment that ends at pivot i. Index 1
            // ends the 10 ns gap after pivot 0, index 2 ends a gap of about 0.25 ms, and index 0
            // has no segment before it.
            Assert.True(wp.enableAdd(2));
            Assert.False(wp.enableAdd(0));

            // The pivot list takes a first pivot, and one that comes before all others.
            PivotListClass list = new PivotListClass();
            // Inserting into an empty list gives index 0. A later pivot at 0 s also gets index 0,
            // so the list stays sorted by time with 2 entries.
            list.insert(At(0.001, 0), out int first);
            list.insert(At(0, 1), out int second);
            Assert.Equal(new[] { 0, 0, 2 }, new[] { first, second, list.Count });
            Assert.Equal(new[] { 0, 0.001 }, new[] { list[0].Time.T, list[1].Time.T });
        }

        [Fact]
        public void APatternTakesNoMoreThan1023Pivots()
        {
            WavePatternClass wp = Pattern();
            System.Collections.ArrayList many = new System.Collections.ArrayList();
            // 1024 pivots, 1 µs apart, are offered at once.
            for (int i = 0; i < 1024; i++)
                many.Add(At(i * 1e-6, 0));
            wp.addPivots(many);
            // addPivots stops at MAXIMUM_PIVOTS_NUM, which the check below shows is 1023, and from
            // then on enableAdd is false anywhere.
            Assert.Equal(WavePatternClass.MAXIMUM_PIVOTS_NUM, wp.Count);
            Assert.False(wp.enableAdd(5));

            List<string> events = new List<string>();
            Listen(events, wp);
            // At the limit, insertPivot returns null and addPivot returns false. The count stays
            // 1023 and no undo event is raised, so a refused edit is not recorded.
            Assert.Null(wp.insertPivot(At(5.5e-6, 1)));
            Assert.False(wp.addPivot(At(0.01, 1)));
            Assert.Equal(1023, wp.Count);
            Assert.Empty(events);
        }

        [Fact]
        public void MovingKeepsAPivotBetweenItsNeighboursAndWithinTheLimits()
        {
            WavePatternClass wp = Pattern(0, 0, 0.0005, 1, 0.001, 0);

            // A move past the right neighbour at 1 ms stops 10 ns before it; the move to a
            // negative time stops 10 ns after the left neighbour at 0.
            wp.movePivot(1, At(0.002, 1));
            Assert.Equal(0.001 - 1e-8, wp[1].Time.T, 12);
            wp.movePivot(1, At(-0.001, 1));
            Assert.Equal(1e-8, wp[1].Time.T, 12);
            // Moving pivot 0 takes only the level: it stays at 0 s and its level becomes 5.
            wp.movePivot(0, At(0.0003, 5));
            Assert.Equal("0:5", Shape(wp).Split(' ')[0]);
            // Level 45 is clamped to 40.
            wp.movePivot(1, new Voltage(45));
            Assert.Equal(40, wp[1].Level.L);
            // Moving the last pivot to 2 s stops it 0.67108863 s after its left neighbour at 10
            // ns: the longest segment allowed.
            wp.movePivot(2, At(2, 0));
            Assert.Equal(1e-8 + 0.67108863, wp[2].Time.T, 9);
            // Back to 1 ms, so the last pivot is as it started for the shape check below.
            wp.movePivot(2, new Time(0.001));
            // The first pivot stays at 0 s, moved by time alone.
            Assert.Equal(0, wp.movePivot(0, new Time(0.0003)).Time.T);
            Assert.Equal("0:5 1E-08:40 0.001:0", Shape(wp));

            // A copy's pivots are its own.
            WavePatternClass copy = Pattern();
            // After Copy, setting wp's pivot 1 to level 3 leaves the copy at 40.
            copy.Copy(wp);
            wp.movePivot(1, new Voltage(3));
            Assert.Equal("0:5 1E-08:40 0.001:0", Shape(copy));
        }

        [Fact]
        public void OnlyInnerPivotsCanBeDeleted()
        {
            // The last pivot sits at 1 s, far from the inner ones, so removing pivot 2 would leave
            // a gap longer than the longest segment.
            WavePatternClass wp = Pattern(0, 0, 0.0005, 1, 0.0007, 2, 1.0, 0);
            List<string> events = new List<string>();
            wp.pivotDeleteEnable += () => events.Add("on");
            wp.pivotDeleteDisable += () => events.Add("off");
            List<int> deleted = new List<int>();
            wp.pivotDeleted += index => deleted.Add(index);

            // Selecting pivots 0 to 3 in turn gives off, on, off, off. The two ends cannot be
            // deleted, and pivot 1 can, because 0 and 0.7 ms are close.
            foreach (int i in new[] { 0, 1, 2, 3 })
                wp.Selected(i);
            // Deleting pivot 2 would leave 0.9995 s between its neighbours: more than 0.67108863 s.
            Assert.Equal(new[] { "off", "on", "off", "off" }, events);

            events.Clear();
            // The deletion reports index 1 and is followed by a single disable event.
            wp.deletePivot(1);
            Assert.Equal(new[] { 1 }, deleted);
            Assert.Equal("0:0 0.0007:2 1:0", Shape(wp));
            Assert.Equal(new[] { "off" }, events);
            events.Clear();
            // Deleting index 1 again removes the pivot at 0.7 ms, leaving 1 s between the ends.
            // The span rule only drives the enable events; deletePivot called directly does not
            // refuse.
            wp.deletePivot(1);
            Assert.Equal(new[] { "off" }, events);
            Assert.Equal("0:0 1:0", Shape(wp));
        }
        #endregion

        #region The editor as the program opens it
        [Fact]
        public void ANewPatternIsEditedInThePatternEditorAndSavedOnClose()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm editor = Program.CreateEditor(data))
            {
                // Show and DoEvents let the main window lay out and handle its pending messages
                // before the modal editor opens.
                editor.Show();
                Application.DoEvents();
                bool edited = false;
                // The single name P1 answers the name dialog. After the editor closes and the save
                // question is answered, the pattern is expected in the data under P1.
                Run(() => editor.EditorUI.PatternEditUI.NewPattern(), f =>
                {
                    // f[0] gives the edited pattern (Wp), its graph (Wpe.Ge) and its table
                    // (Wpe.Te).
                    WavePatternGraphEditor ge = f[0].Wpe.Ge;
                    WavePatternClass wp = f[0].Wp;
                    Panel pane = Field<Panel>(ge, "graphPane");
                    Button undo = ButtonOf(f, "Undo"), redo = ButtonOf(f, "Redo");
                    // A fresh pattern has no recorded edits, so Undo starts disabled.
                    Assert.False(undo.Enabled);
                    // The Edit menu opens whether or not the clipboard holds anything.
                    typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(Field<MenuItem>(f, "menuEdit"), new object[] { EventArgs.Empty });
                    Assert.False(Field<MenuItem>(f, "menuUndo").Enabled);
                    // Each handle sits where its pivot is drawn, once the window has laid itself out.
                    Assert.Equal(ge.GraphScale.pivotToPoint(wp[1]), ge[1].Location);
                    Assert.True(pane.ClientRectangle.Contains(ge[1].Location));

                    // A click on the segment adds a pivot there, and the table gains its row.
                    Point a = ge[0].Location, b = ge[1].Location;
                    // A press halfway between handles 0 and 1, at handle 0's height. The new
                    // pattern is flat at level 0, so the press lands on the line and adds pivot 1
                    // near 0.5 ms.
                    Mouse(pane, "OnMouseDown", new Point((a.X + b.X) / 2, a.Y));
                    Assert.Equal(3, wp.Count);
                    Assert.Equal(Shape(wp), Table(f[0].Wpe.Te));
                    Assert.True(undo.Enabled);
                    Assert.True(Field<MenuItem>(f, "menuUndo").Enabled);
                    Assert.False(redo.Enabled);

                    // Undo removes the click's pivot, and the table follows. Undo is now disabled
                    // and Redo enabled.
                    undo.PerformClick();
                    Assert.Equal("0:0 0.001:0", Shape(wp));
                    Assert.Equal(Shape(wp), Table(f[0].Wpe.Te));
                    Assert.False(undo.Enabled);
                    Assert.True(redo.Enabled);
                    redo.PerformClick();
                    Assert.Equal(3, wp.Count);

                    // Dragging the new pivot's handle upwards raises it; the table follows.
                    Control handle = pane.GetChildAtPoint(ge[1].Location);
                    Point grip = new Point(handle.Width / 2, handle.Height / 2);
                    Mouse(handle, "OnMouseDown", grip);
                    Mouse(handle, "OnMouseMove", new Point(grip.X, grip.Y - 40));
                    Mouse(handle, "OnMouseUp", grip);
                    // Upward on screen means a higher level, so the level turns positive.
                    Assert.True(wp[1].Level.L > 0);
                    Assert.Equal(Shape(wp), Table(f[0].Wpe.Te));

                    // Typing a limit into the time axis rescales the graph.
                    AxisTextBox max = Field<WavePatternTimeAxis>(ge, "patternEditorTimeAxis").MaxTextBox;
                    max.Text = "0.002";
                    // Validating and then Validated apply the typed limit, as leaving the box
                    // would.
                    Raise(max, "OnValidating", new System.ComponentModel.CancelEventArgs());
                    Raise(max, "OnValidated", EventArgs.Empty);
                    Assert.Equal(0.002, ge.GraphScale.TimeMax.T, 12);
                    // The axis now ends at 2 ms, and handle 1 still maps back to about 0.5 ms (to
                    // four decimal places), so handles were moved to the new scale.
                    Assert.Equal(0.0005, ge.GraphScale.xToTime(ge[1].Location.X).T, 4);
                    edited = true;
                }, "P1");

                // edited shows the callback ran to its end; a failure inside it would already have
                // been thrown by Run.
                Assert.True(edited);
                IAlwgPattern saved = data.PatternList["P1"];
                // The saved pattern keeps all three pivots and the raised level.
                Assert.Equal(3, saved.Shape.Count);
                Assert.True(saved.Shape[1].Voltage > 0);
            }
        }

        [Fact]
        public void SavingAColumnsUntitledPatternsNamesThemAndPutsThemInItsCells()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm editor = Program.CreateEditor(data))
            {
                editor.Show();
                Application.DoEvents();
                SequenceEditUI ui = editor.EditorUI.SequenceEditUI;
                // Inserting a column gives a sequence length of 1.
                ui.InsertColumn();
                Assert.Equal(1, data.PatternSequenceList.SequenceLength);

                // Editing column 0 opens one editor with a pattern for each channel. Q1 and Q2
                // answer the two name dialogs that File > Save opens.
                List<string> messages = Run(() => ui.EditColumn(0), f =>
                {
                    Assert.Equal(new[] { "Untitled1", "Untitled2" }, new[] { f[0].Wp.Name, f[1].Wp.Name });
                    // addPivot on the graph adds a pivot halfway along the single segment: 0.5 ms,
                    // level 0.
                    f[0].Wpe.Ge.addPivot();
                    Assert.Equal("0:0 0.0005:0 0.001:0", Shape(f[0].Wp));

                    // Typing a delta T moves the selected pivot that far from the reference point (PG11's first).
                    SetRefPoint rfp = Field<SetRefPoint>(f, "rfp");
                    TextBox deltaT = Field<TextBox>(rfp, "deltaTTextBox");
                    // The box first shows the current 0.5 ms distance, in this format.
                    Assert.Equal("5.0000000E-4", deltaT.Text);
                    deltaT.Text = "2e-4";
                    // A carriage return applies the typed 0.2 ms.
                    Raise(deltaT, "OnKeyPress", new KeyPressEventArgs('\r'));
                    Assert.Equal("0:0 0.0002:0 0.001:0", Shape(f[0].Wp));

                    // Copy Pattern to Clipboard, then Paste Pattern from Clipboard into PG12's pattern.
                    Field<MenuItem>(f, "menuItem_ClipboardCopy").PerformClick();
                    f[1].Wpe.Selected = true;
                    Field<MenuItem>(f, "menuItem_ClipboardPaste").PerformClick();
                    // The pasted pattern takes the same shape as PG11's.
                    Assert.Equal(Shape(f[0].Wp), Shape(f[1].Wp));
                    Assert.False(ButtonOf(f, "Undo").Enabled);

                    // File > Save asks a name for each Untitled pattern.
                    Field<MenuItem>(f, "menuSave").PerformClick();
                    Assert.Equal(new[] { "Q1", "Q2" }, new[] { f[0].Wp.Name, f[1].Wp.Name });

                    // With no pattern selected, Enter in Delta T or Delta V and another Ref Pt move nothing.
                    f[1].Wpe.Selected = false;
                    TextBox deltaV = Field<TextBox>(rfp, "deltaVTextBox");
                    deltaV.Text = "1";
                    try
                    {
                        Raise(deltaT, "OnKeyPress", new KeyPressEventArgs('\r'));
                        Raise(deltaV, "OnKeyPress", new KeyPressEventArgs('\r'));
                        Field<ComboBox>(rfp, "refPointNoComboBox").SelectedIndex = 1;
                    }
                    finally
                    {
                        // closing with no pattern selected would never end
                        f[1].Wpe.Selected = true;
                    }
                    // PG12's pattern keeps the pasted shape.
                    Assert.Equal("0:0 0.0002:0 0.001:0", Shape(f[1].Wp));
                }, "Q1", "Q2");
                Assert.Single(messages); // Save on closing

                IAlwgPatternSequenceList cells = data.PatternSequenceList;
                // Column 0 now holds Q1 in row 0 (PG11) and Q2 in row 1 (PG12), both with the
                // edited shape.
                Assert.Equal(new[] { "Q1", "Q2" }, new[] { cells[0][0].Name, cells[1][0].Name });
                Assert.Equal("0:0 0.0002:0 0.001:0", Shape(data.PatternList["Q1"]));
                Assert.Equal("0:0 0.0002:0 0.001:0", Shape(data.PatternList["Q2"]));
            }
        }

        [Fact]
        public void EnteringTheTablesEmptyRowAppendsOnePivot_ItsFirstRowTakesALevelWithDeltaTimeOn_AndAClearedCellGetsItsValueBack()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm editor = Program.CreateEditor(data))
            {
                editor.Show();
                Application.DoEvents();
                Run(() => editor.EditorUI.PatternEditUI.NewPattern(), f =>
                {
                    WavePatternTableEditor te = f[0].Wpe.Te;
                    // pivotDG is the table's grid; DataGridCell takes row, then column.
                    DataGrid grid = Field<DataGrid>(te, "pivotDG");
                    // Entering row 2, the empty row below the two pivots, appends one pivot,
                    // giving 3.
                    grid.CurrentCell = new DataGridCell(2, 1);
                    Assert.Equal(3, f[0].Wp.Count);
                    // Mono's grid opened a row of its own on entering; a click on the new row must not commit it
                    try
                    {
                        grid.CurrentCell = new DataGridCell(2, 2);
                    }
                    catch
                    {
                        // drop the grid's row, or closing the editor would commit it again and never end
                        ((CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember]).CancelCurrentEdit();
                        throw;
                    }
                    // Leaving for row 0 commits, and the table rows then match the pattern's
                    // pivots.
                    grid.CurrentCell = new DataGridCell(0, 1);
                    Assert.Equal(Shape(f[0].Wp), Table(te));

                    // With Delta Time on, a level typed in the first row moves pivot 0; a cleared cell gets its value back.
                    Field<CheckBox>(te, "deltaTimeCheckBox").Checked = true;
                    DataTable table = Field<DataTable>(te, "table");
                    // Key presses go to the Level column's text box, as typing would, before the
                    // value is written into the table row.
                    TextBox box = ((DataGridTextBoxColumn)grid.TableStyles[0].GridColumnStyles["Level"]).TextBox;
                    grid.CurrentCell = new DataGridCell(0, 2);
                    Raise(box, "OnKeyDown", new KeyEventArgs(Keys.D2));
                    // Writing 2.0 into row 0 sets pivot 0's level to 2.
                    table.Rows[0]["Level"] = 2.0;
                    Assert.Equal(2, f[0].Wp[0].Level.L);
                    grid.CurrentCell = new DataGridCell(1, 2);
                    Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.D0));
                    // Clearing the cell to DBNull does not stick: the row reads 0.0 again.
                    table.Rows[1]["Level"] = DBNull.Value;
                    Assert.Equal(0.0, table.Rows[1]["Level"]);
                }, "P1");
                // The three pivots are saved under P1.
                Assert.Equal(3, data.PatternList["P1"].Shape.Count);
            }
        }

        [Fact]
        public void WithPG11Hidden_TheReferencePointIsPG12sPivot()
        {
            IAlwgData data = Program.CreateData();
            IAlwgPatternSequenceList cells = data.PatternSequenceList;
            // One column; A goes to PG11 (row 0) and B to PG12 (row 1). Each has pivots at 0 s, at
            // 1 µs (A) or 2 µs (B) with level 1, and at 5 µs.
            cells.AddColumn(1);
            foreach (int row in new[] { 0, 1 })
            {
                IAlwgPattern pattern = data.PatternList.CreatePattern(row == 0 ? "A" : "B");
                IAlwgTimeAndVoltagePivotList shape = (IAlwgTimeAndVoltagePivotList)pattern.Shape;
                shape.Add(0, 0, true);
                shape.Add((row + 1) * 1e-6, 1, true);
                shape.Add(5e-6, 0, true);
                data.PatternList.Add(pattern);
                cells[row][0] = pattern;
            }
            using (AlwgEditorForm editor = Program.CreateEditor(data))
            {
                editor.Show();
                Application.DoEvents();
                // No names are passed, since both cells already hold named patterns; a name dialog
                // would make Dequeue throw.
                Run(() => editor.EditorUI.SequenceEditUI.EditColumn(0), f =>
                {
                    // Display > Channel with PG12 alone, then Ref Pt 1
                    f.rebuildWavePatternEditorForm(new System.Collections.ArrayList { f[1].Pa });
                    // Choosing Ref Pt 1 makes PG12's pivot 1, at 2 µs, the reference.
                    Field<ComboBox>(Field<SetRefPoint>(f, "rfp"), "refPointNoComboBox").SelectedIndex = 1;
                    RefPoint reference = f[1].Wpe.Ge.RefP;
                    Assert.True(reference.IsRefWavePattern);
                    Assert.Equal(2e-6, reference.P.Time.T, 12);

                    // No channel shown leaves Ref Ch. empty; PG11 shown alone is then the reference channel.
                    ComboBox channels = Field<ComboBox>(Field<SetRefPoint>(f, "rfp"), "channelComboBox");
                    try
                    {
                        f.rebuildWavePatternEditorForm(new System.Collections.ArrayList());
                        Assert.Empty(channels.Items);
                    }
                    finally
                    {
                        // closing after a failed rebuild would never end
                        f.rebuildWavePatternEditorForm(new System.Collections.ArrayList { f[0].Pa });
                    }
                    // Rebuilt with PG11 alone, Ref Ch. selects PG11.
                    Assert.Equal("PG11", channels.SelectedItem);
                });
            }
        }
        #endregion
    }
}
