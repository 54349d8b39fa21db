/*
 * Drives the editor built by Program.CreateEditor over data from Program.CreateData through its
 * private File menu items. The file dialogs and message boxes these open are answered by
 * ModalAnswerer. Each test instance works in its own temporary folder, created in the constructor
 * and deleted with its contents in Dispose. ChooseFile treats a modal form as a file dialog when
 * its AcceptButton is a Button and it has no message box text; it types the path into its editable
 * combo box and clicks OK on a later message-loop turn. Patterns are compared through Pivots, a
 * text of each pivot's time, voltage and pulse switch.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Agilent.B1500.Test.Methods.ServiceInterface;
using Xunit;
using static Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests.PrivateMembers;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// The start's wiring and the file requests it serves, through the editor's own menus and dialogs.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder for each instance, so tests do not read each other's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alwg-tests-" + Guid.NewGuid().ToString("N"));

        public ProgramTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes every file the test wrote.
            Directory.Delete(folder, true);
        }

        private static void ClickMenu(AlwgEditorForm form, string name)
        {
            Field<MenuItem>(form, name).PerformClick();
        }

        private static bool IsFileDialog(Form form)
        {
            // A form counts as a file dialog when its AcceptButton is a Button and MessageOf finds
            // no message box text on it. Every other modal form gets the caller's default answer.
            return form.AcceptButton is Button && ModalAnswerer.MessageOf(form) == null;
        }

        /// <summary>Types the path into a file dialog's File name box; returns its OK button.</summary>
        private static Button TypePath(Form form, string path)
        {
            foreach (Control control in form.Controls)
            {
                // Only a control whose type is exactly ComboBox with an editable drop-down takes
                // the path; other controls keep their text.
                if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                    control.Text = path;
            }
            // IsFileDialog has already found a Button here.
            return (Button)form.AcceptButton;
        }

        /// <summary>Answers a file dialog by typing the path into its File name box and pressing its OK button; other modal windows get otherResult.</summary>
        private static ModalAnswerer ChooseFile(string path, DialogResult otherResult = DialogResult.OK)
        {
            return new ModalAnswerer(form =>
            {
                // Message boxes and other windows get otherResult, e.g. Cancel to refuse an
                // overwrite.
                if (!IsFileDialog(form))
                    return otherResult;
                // clicked after this tick returns, so that the answerer can answer what the click opens
                form.BeginInvoke((Action)TypePath(form, path).PerformClick);
                // None leaves the dialog's result to the OK click.
                return DialogResult.None;
            });
        }

        private static IAlwgPattern AddPattern(IAlwgData data, string name, params double[] timesAndVoltages)
        {
            IAlwgPattern pattern = data.PatternList.CreatePattern(name);
            IAlwgTimeAndVoltagePivotList shape = (IAlwgTimeAndVoltagePivotList)pattern.Shape;
            // Values come in time, voltage pairs. The pulse switch is false only for the pair
            // starting at index 2, the second pivot, so a round trip has to carry a false switch
            // as well as true ones.
            for (int i = 0; i < timesAndVoltages.Length; i += 2)
                shape.Add(timesAndVoltages[i], timesAndVoltages[i + 1], i != 2);
            data.PatternList.Add(pattern);
            return pattern;
        }

        private static string Pivots(IAlwgPattern pattern)
        {
            IAlwgTimeAndVoltagePivotList shape = (IAlwgTimeAndVoltagePivotList)pattern.Shape;
            // Each pivot as time/voltage/switch plus a space, in the current culture's default
            // formatting. Two shapes match only if every pivot matches in all three.
            string text = "";
            for (int i = 0; i < shape.Count; i++)
                text += shape[i].Time + "/" + shape[i].Voltage + "/" + shape[i].PulseSwitch + " ";
            return text;
        }

        [Fact]
        public void ColumnInsertedThroughSequenceEditorAppearsInTheData()
        {
            IAlwgData data = Program.CreateData();
            using (AlwgEditorForm form = Program.CreateEditor(data))
            {
                // A fresh data set has two sequences, PG11 and PG12. After InsertColumn, the data
                // and the sequence editor each report one column.
                Assert.Equal(new[] { "PG11", "PG12" }, new[] { data.PatternSequenceList[0].Channel.Name, data.PatternSequenceList[1].Channel.Name });
                form.EditorUI.SequenceEditUI.InsertColumn();
                Assert.Equal(1, data.PatternSequenceList.SequenceLength);
                Assert.Equal(1, form.EditorUI.SequenceEditUI.NumberOfColumns);
            }
        }

        [Fact]
        public void ExportedPatternImportsIntoAFreshStartAndAsksBeforeOverwriting()
        {
            string file = Path.Combine(folder, "ramp.xap");
            IAlwgData source = Program.CreateData();
            // ramp: 0 s at 0 V, 1 µs at 2.5 V with the switch off, 3.25 µs at -1.5 V.
            AddPattern(source, "ramp", 0, 0, 1e-6, 2.5, 3.25e-6, -1.5);
            using (AlwgEditorForm form = Program.CreateEditor(source))
            using (ChooseFile(file))
            {
                // The form is shown and its only pattern selected before Export is clicked.
                form.Show();
                form.EditorUI.PatternEditUI.PatternListView.Items[0].Selected = true;
                ClickMenu(form, "menuItem_File_ExportPattern");
            }
            Assert.True(File.Exists(file));

            IAlwgData target = Program.CreateData();
            using (AlwgEditorForm form = Program.CreateEditor(target))
            {
                using (ChooseFile(file))
                    ClickMenu(form, "menuItem_File_ImportPatterns");
                // A fresh start takes the one pattern with identical pivots.
                Assert.Equal(1, target.PatternList.Count);
                IAlwgPattern imported = target.PatternList["ramp"];
                Assert.Equal(Pivots(source.PatternList["ramp"]), Pivots(imported));

                // the name exists now: Cancel keeps the pattern, OK replaces its pivots in place
                ((IAlwgTimeAndVoltagePivotList)imported.Shape).Clear();
                // The pattern's pivots are cleared first so the outcome shows: a refused overwrite
                // leaves it empty, an accepted one fills it again.
                using (ModalAnswerer answerer = ChooseFile(file, DialogResult.Cancel))
                {
                    ClickMenu(form, "menuItem_File_ImportPatterns");
                    // The single message is the overwrite question, answered Cancel.
                    Assert.Single(answerer.Messages);
                }
                Assert.Equal(0, ((IAlwgTimeAndVoltagePivotList)imported.Shape).Count);
                using (ChooseFile(file, DialogResult.OK))
                    ClickMenu(form, "menuItem_File_ImportPatterns");
                // Still one pattern, the same object, with the exported pivots back.
                Assert.Equal(1, target.PatternList.Count);
                Assert.Same(imported, target.PatternList["ramp"]);
                Assert.Equal(Pivots(source.PatternList["ramp"]), Pivots(imported));
            }
        }

        [Fact]
        public void ExportedALWaveformImportsIntoAFreshStart()
        {
            string file = Path.Combine(folder, "wave.xad");
            IAlwgData source = Program.CreateData();
            IAlwgPattern a = AddPattern(source, "a", 0, 0, 1e-6, 1);
            IAlwgPattern b = AddPattern(source, "b", 0, 2, 2e-6, -2, 4e-6, 0);
            IAlwgPatternSequenceList sequences = source.PatternSequenceList;
            sequences.AddColumn(3);
            // PG11 holds a, b, a; PG12 leaves column 0 empty and holds a, b. Repetitions are 3 and
            // 1000, with column 1 left as it was.
            sequences[0][0] = a; sequences[0][1] = b; sequences[0][2] = a;
            sequences[1][1] = a; sequences[1][2] = b;
            sequences.RepetitionList[0] = 3; sequences.RepetitionList[2] = 1000;
            using (AlwgEditorForm form = Program.CreateEditor(source))
            using (ChooseFile(file))
                ClickMenu(form, "menuItem_File_ExportALWaveform");

            IAlwgData target = Program.CreateData();
            using (AlwgEditorForm form = Program.CreateEditor(target))
            {
                using (ChooseFile(file))
                    ClickMenu(form, "menuItem_File_ImportALWaveform");
                // The imported sequence editor shows all three columns.
                Assert.Equal(3, form.EditorUI.SequenceEditUI.NumberOfColumns);
            }
            Assert.Equal(2, target.PatternList.Count);
            Assert.Equal(Pivots(b), Pivots(target.PatternList["b"]));
            IAlwgPatternSequenceList imported = target.PatternSequenceList;
            Assert.Equal(3, imported.SequenceLength);
            // PG12's empty cell comes back as the sequence list's DefaultPattern object, and
            // column 1's repetition reads 1.
            Assert.Equal(new[] { "a", "b", "a", "", "a", "b" },
                new[] { imported[0][0].Name, imported[0][1].Name, imported[0][2].Name, imported[1][0].Name, imported[1][1].Name, imported[1][2].Name });
            Assert.Same(target.PatternList["a"], imported[0][0]);
            Assert.Same(imported.DefaultPattern, imported[1][0]);
            Assert.Equal(new[] { 3, 1, 1000 }, new[] { imported.RepetitionList[0], imported.RepetitionList[1], imported.RepetitionList[2] });
        }

        [Fact]
        public void ImportingPatternsFromABadFile_ShowsTheErrorWithTheDialogStillOpen_AndChangesNothing()
        {
            string notXml = Path.Combine(folder, "notes.xap");
            // One file is not XML; keep.xap is described by the comment below; ramp.xap is valid.
            File.WriteAllText(notXml, "these are not patterns");
            // an existing name whose second pivot is no number: its overwrite is confirmed, then the value fails
            string badValue = Path.Combine(folder, "keep.xap");
            File.WriteAllText(badValue, "<AlwgPattern Name=\"keep\"><Pivot Time=\"0\" Voltage=\"0\" PulseSwitch=\"true\" /><Pivot Time=\"1e-6\" Voltage=\"abc\" PulseSwitch=\"true\" /></AlwgPattern>");
            string good = Path.Combine(folder, "ramp.xap");
            File.WriteAllText(good, "<AlwgPattern Name=\"ramp\"><Pivot Time=\"0\" Voltage=\"0\" PulseSwitch=\"true\" /></AlwgPattern>");
            IAlwgData data = Program.CreateData();
            string pivots = Pivots(AddPattern(data, "keep", 0, 0, 1e-6, 1));
            using (AlwgEditorForm form = Program.CreateEditor(data))
            {
                // Each bad file is paired with text expected in the last message: the XML parser's
                // "root level" error, then a "format" error from the voltage.
                foreach ((string bad, string error) in new[] { (notXml, "root level"), (badValue, "format") })
                {
                    bool openAfterOk = false;
                    using (ModalAnswerer answerer = new ModalAnswerer(dialog =>
                    {
                        // Other modal windows, the overwrite question and the error box, get OK.
                        if (!IsFileDialog(dialog))
                            return DialogResult.OK;
                        try
                        {
                            // The click runs inside the answer, so the import and its error box
                            // finish before it returns. openAfterOk records that the file dialog
                            // is still visible after the error.
                            TypePath(dialog, bad).PerformClick();
                            openAfterOk = dialog.Visible;
                        }
                        catch (System.Xml.XmlException)
                        {
                            // left unanswered by the start, the error escapes the dialog, which is then closed below
                        }
                        // Cancel then closes the file dialog.
                        return DialogResult.Cancel;
                    }))
                    {
                        ClickMenu(form, "menuItem_File_ImportPatterns");
                        Assert.Contains(error, answerer.Messages[answerer.Messages.Count - 1]);
                    }
                    // The dialog stayed open after the error. Still one pattern, and keep's pivots
                    // are unchanged even after the overwrite was confirmed for badValue.
                    Assert.True(openAfterOk);
                    Assert.Equal(1, data.PatternList.Count);
                    Assert.Equal(pivots, Pivots(data.PatternList["keep"]));
                }

                // the dialog was left in order: the next import opens it and reads a good file
                using (ChooseFile(good))
                    ClickMenu(form, "menuItem_File_ImportPatterns");
                // ramp is added next to keep.
                Assert.Equal(2, data.PatternList.Count);
            }
        }

        [Fact]
        public void AfterAnALWaveformImport_CuttingAPatternChangesNoOtherCell()
        {
            string file = Path.Combine(folder, "wave.xad");
            // The file's two sequences both put A in their one cell. Before the import, the data's
            // column holds X for PG11 and B for PG12.
            File.WriteAllText(file, "<AlwgData><AlwgPattern Name=\"A\" /><AlwgPattern Name=\"X\" /><AlwgPattern Name=\"B\" />"
                + "<Sequence Channel=\"PG11\"><Cell Pattern=\"A\" /></Sequence><Sequence Channel=\"PG12\"><Cell Pattern=\"A\" /></Sequence><Repetition Count=\"1\" /></AlwgData>");
            IAlwgData data = Program.CreateData();
            IAlwgPattern x = AddPattern(data, "X");
            IAlwgPattern b = AddPattern(data, "B");
            data.PatternSequenceList.AddColumn(1);
            data.PatternSequenceList[0][0] = x;
            data.PatternSequenceList[1][0] = b;
            using (AlwgEditorForm form = Program.CreateEditor(data))
            {
                form.Show();
                using (ChooseFile(file))
                    ClickMenu(form, "menuItem_File_ImportALWaveform");
                // the cells that the import replaced on the screen change no cell
                ListView list = form.EditorUI.PatternEditUI.PatternListView;
                // The second list item is selected and focused, and CutPattern removes it; both
                // cells must still read A.
                list.Items[1].Selected = true;
                list.FocusedItem = list.Items[1];
                form.EditorUI.PatternEditUI.CutPattern();
                Assert.Equal("A/A", data.PatternSequenceList[0][0].Name + "/" + data.PatternSequenceList[1][0].Name);
            }
        }

        [Fact]
        public void ImportingABadALWaveformFileShowsAnErrorAndChangesNothing()
        {
            string notXml = Path.Combine(folder, "notes.xad");
            File.WriteAllText(notXml, "these are not waveforms");
            string unknownPattern = Path.Combine(folder, "wave.xad");
            // The sequence names a pattern zzz that the file does not define.
            File.WriteAllText(unknownPattern, "<AlwgData><AlwgPattern Name=\"N\" /><Sequence Channel=\"PG11\"><Cell Pattern=\"zzz\" /></Sequence><Repetition Count=\"1\" /></AlwgData>");
            IAlwgData data = Program.CreateData();
            AddPattern(data, "keep", 0, 0, 1e-6, 1);
            // The data starts with one pattern and two columns, which each failed import must
            // leave as they are.
            data.PatternSequenceList.AddColumn(2);
            using (AlwgEditorForm form = Program.CreateEditor(data))
            {
                foreach (string file in new[] { notXml, unknownPattern })
                {
                    using (ModalAnswerer answerer = ChooseFile(file))
                    {
                        ClickMenu(form, "menuItem_File_ImportALWaveform");
                        // The single message is the error; nothing else is asked.
                        Assert.Single(answerer.Messages);
                    }
                    Assert.Equal(1, data.PatternList.Count);
                    Assert.Equal("keep", data.PatternList[0].Name);
                    Assert.Equal(2, data.PatternSequenceList.SequenceLength);
                }
            }
        }
    }
}
