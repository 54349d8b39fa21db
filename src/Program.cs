#region Using
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using Agilent.B1500.GuiModels;
using Agilent.B1500.Test.Methods.ServiceInterface;
#endregion

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The start of the editor. It does the part of EasyEXPERT's host program: it builds the
	/// ALWG data, opens "Define ALWG Waveform", joins its parts and serves its file requests
	/// (.xap: one pattern, .xad: the whole ALWaveform, both XML).
	/// </summary>
	public static class Program
	{
		#region Start
		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its dialogs and clipboard.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(CreateEditor(CreateData()));
		}

		/// <summary>
		/// The ALWG data of the first two SPGU ports, with no patterns and no columns.
		/// </summary>
		public static IAlwgData CreateData()
		{
			PortAddressArray ports = new PortAddressArray();
			// The port array must hold at least two entries.
			return new AlwgData(ports[0].Name, ports[1].Name);
		}

		/// <summary>
		/// Opens the editor form on the data and joins its parts. A file request that fails shows
		/// its message and keeps its file dialog open for another choice.
		/// </summary>
		public static AlwgEditorForm CreateEditor(IAlwgData data)
		{
			AlwgEditorForm form = new AlwgEditorForm(null);
			IMessenger messenger = new MessageDialog();
			IAlwgDataProxy proxy = new IAlwgDataProxy(data);
			form.EditorUI.PatternEditUI.Initialize(proxy.PatternList);
			form.EditorUI.PatternEditUI.SetMessenger(messenger);
			SequenceEditController controller = new SequenceEditController(proxy, form.EditorUI.SequenceEditUI, form.EditorUI.PatternEditUI);
			controller.SetMessenger(messenger);
			form.EditorUI.SynchronizeRequested += delegate { controller.Synchronize(); };

			form.ExportAlwgPatternRequested += delegate(object sender, Agilent.B1500.GuiModels.Applications.FileOp.EventArgs e)
			{
				Serve(messenger, e, delegate { ExportPattern(form.GetSelectedPatternForExport(), e.FileName); });
			};
			form.ImportAlwgPatternRequested += delegate(object sender, Agilent.B1500.GuiModels.Applications.FileOp.EventArgs e)
			{
				Serve(messenger, e, delegate { ImportPatterns(form, e.FileNames); });
			};
			form.ExportAlwgDataRequested += delegate(object sender, Agilent.B1500.GuiModels.Applications.FileOp.EventArgs e)
			{
				Serve(messenger, e, delegate { ExportData(form.GetData(), e.FileName); });
			};
			form.ImportAlwgDataRequested += delegate(object sender, Agilent.B1500.GuiModels.Applications.FileOp.EventArgs e)
			{
				ImportData(form.GetData(), e.FileName);
			};
			return form;
		}

		/// <summary>
		/// Runs a request of a file dialog; what it throws is shown by the messenger, and the
		/// request is cancelled, so that the dialog stays open.
		/// </summary>
		private static void Serve(IMessenger messenger, Agilent.B1500.GuiModels.Applications.FileOp.EventArgs e, MethodInvoker request)
		{
			try
			{
				request();
			}
			catch (Exception exception)
			{
				messenger.Notify(exception);
				e.Cancel = true;
			}
		}
		#endregion

		#region Patterns
		private static void ExportPattern(IAlwgPattern pattern, string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(WritePattern(document, pattern));
			document.Save(fileName);
		}

		private static XmlElement WritePattern(XmlDocument document, IAlwgPattern pattern)
		{
			XmlElement element = document.CreateElement("AlwgPattern");
			element.SetAttribute("Name", pattern.Name);
			// Shape must be an IAlwgTimeAndVoltagePivotList; any other kind fails the cast, and
			// Serve shows the error.
			IAlwgTimeAndVoltagePivotList shape = (IAlwgTimeAndVoltagePivotList)pattern.Shape;
			for (int i = 0; i < shape.Count; i++)
			{
				XmlElement pivot = document.CreateElement("Pivot");
				// XmlConvert writes culture-independent text, so files read back the same under
				// any locale.
				pivot.SetAttribute("Time", XmlConvert.ToString(shape[i].Time));
				pivot.SetAttribute("Voltage", XmlConvert.ToString(shape[i].Voltage));
				pivot.SetAttribute("PulseSwitch", XmlConvert.ToString(shape[i].PulseSwitch));
				element.AppendChild(pivot);
			}
			return element;
		}

		private static IAlwgPattern ReadPattern(IAlwgPatternList patternList, XmlElement element)
		{
			IAlwgPattern pattern = patternList.CreatePattern(element.GetAttribute("Name"));
			CopyPivots(element, (IAlwgTimeAndVoltagePivotList)pattern.Shape);
			return pattern;
		}

		private static void CopyPivots(XmlElement element, IAlwgTimeAndVoltagePivotList shape)
		{
			// Only direct Pivot children are read, in file order. A missing or malformed attribute
			// makes XmlConvert throw before the pattern list is changed.
			foreach (XmlElement pivot in element.SelectNodes("Pivot"))
			{
				shape.Add(XmlConvert.ToDouble(pivot.GetAttribute("Time")), XmlConvert.ToDouble(pivot.GetAttribute("Voltage")), XmlConvert.ToBoolean(pivot.GetAttribute("PulseSwitch")));
			}
		}

		private static XmlElement LoadRoot(string fileName, string rootName)
		{
			XmlDocument document = new XmlDocument();
			document.Load(fileName);
			XmlElement root = document.DocumentElement;
			// The root name must match exactly, case included.
			if (root.Name != rootName)
			{
				throw new XmlException(fileName + " is not an " + rootName + " file.");
			}
			return root;
		}

		/// <summary>
		/// Reads every file and converts its pivots before any pattern changes, then adds each
		/// pattern; a pattern whose name exists replaces that pattern's pivots when the user
		/// confirms, else it is skipped.
		/// </summary>
		private static void ImportPatterns(AlwgEditorForm form, string[] fileNames)
		{
			IAlwgPatternList patternList = form.GetPatternList();
			ArrayList patterns = new ArrayList();
			// One unreadable file stops the whole import, and nothing is added.
			foreach (string fileName in fileNames)
			{
				patterns.Add(ReadPattern(patternList, LoadRoot(fileName, "AlwgPattern")));
			}
			foreach (IAlwgPattern pattern in patterns)
			{
				if (patternList.IndexOf(pattern.Name) < 0)
				{
					patternList.Add(pattern);
				}
				else if (form.ConfirmOverwritePattern(pattern.Name))
				{
					// The existing pattern object is kept; only its pivots are replaced.
					IAlwgTimeAndVoltagePivotList shape = (IAlwgTimeAndVoltagePivotList)patternList[pattern.Name].Shape;
					shape.Clear();
					for (int i = 0; i < pattern.Shape.Count; i++)
					{
						shape.Add(pattern.Shape[i].Time, pattern.Shape[i].Voltage, pattern.Shape[i].PulseSwitch);
					}
				}
			}
		}
		#endregion

		#region ALWaveform
		private static void ExportData(IAlwgData data, string fileName)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("AlwgData");
			document.AppendChild(root);
			// Layout: every pattern, then one Sequence per row, then one Repetition per column.
			// ImportData reads the file back in this shape.
			for (int i = 0; i < data.PatternList.Count; i++)
			{
				root.AppendChild(WritePattern(document, data.PatternList[i]));
			}
			IAlwgPatternSequenceList sequenceList = data.PatternSequenceList;
			for (int row = 0; row < sequenceList.Count; row++)
			{
				XmlElement sequence = document.CreateElement("Sequence");
				sequence.SetAttribute("Channel", sequenceList[row].Channel.Name);
				for (int column = 0; column < sequenceList[row].Length; column++)
				{
					XmlElement cell = document.CreateElement("Cell");
					cell.SetAttribute("Pattern", sequenceList[row][column].Name);
					sequence.AppendChild(cell);
				}
				root.AppendChild(sequence);
			}
			for (int column = 0; column < sequenceList.SequenceLength; column++)
			{
				XmlElement repetition = document.CreateElement("Repetition");
				repetition.SetAttribute("Count", XmlConvert.ToString(sequenceList.RepetitionList[column]));
				root.AppendChild(repetition);
			}
			document.Save(fileName);
		}

		/// <summary>
		/// Reads the whole file first, and checks that each cell names one of its patterns; then
		/// replaces the patterns, rebuilds the columns and their repeat counts, and fills each
		/// channel's row from the file's row of the same channel.
		/// </summary>
		private static void ImportData(IAlwgData data, string fileName)
		{
			XmlElement root = LoadRoot(fileName, "AlwgData");
			ArrayList patterns = new ArrayList();
			ArrayList names = new ArrayList();
			// A cell with an empty Pattern attribute passes the check and later gets
			// DefaultPattern.
			names.Add("");
			foreach (XmlElement element in root.SelectNodes("AlwgPattern"))
			{
				patterns.Add(ReadPattern(data.PatternList, element));
				// Names are lowercased on both sides, so the check ignores case.
				names.Add(element.GetAttribute("Name").ToLower());
			}
			foreach (XmlElement cell in root.SelectNodes("Sequence/Cell"))
			{
				if (!names.Contains(cell.GetAttribute("Pattern").ToLower()))
				{
					throw new XmlException(fileName + " names a pattern that it does not hold: " + cell.GetAttribute("Pattern"));
				}
			}
			// Repeat counts are also parsed before anything changes; a missing or non-integer
			// Count throws here.
			XmlNodeList repetitions = root.SelectNodes("Repetition");
			int[] counts = new int[repetitions.Count];
			for (int column = 0; column < counts.Length; column++)
			{
				counts[column] = XmlConvert.ToInt32(((XmlElement)repetitions[column]).GetAttribute("Count"));
			}

			// Removing from the end keeps each index valid while the count shrinks.
			while (data.PatternList.Count > 0)
			{
				data.PatternList.RemoveAt(data.PatternList.Count - 1);
			}
			foreach (IAlwgPattern pattern in patterns)
			{
				data.PatternList.Add(pattern);
			}
			IAlwgPatternSequenceList sequenceList = data.PatternSequenceList;
			while (sequenceList.SequenceLength > 0)
			{
				sequenceList.RemoveColumnAt(sequenceList.SequenceLength - 1);
			}
			sequenceList.AddColumn(counts.Length);
			// RepetitionList must hold counts.Length entries after AddColumn, because each one is
			// written here.
			for (int column = 0; column < counts.Length; column++)
			{
				sequenceList.RepetitionList[column] = counts[column];
			}
			foreach (XmlElement sequence in root.SelectNodes("Sequence"))
			{
				for (int row = 0; row < sequenceList.Count; row++)
				{
					// Rows are matched by channel name. A file row with no such channel is
					// skipped, and a channel absent from the file keeps whatever cells the rebuilt
					// columns gave it.
					if (sequenceList[row].Channel.Name != sequence.GetAttribute("Channel"))
					{
						continue;
					}
					XmlNodeList cells = sequence.SelectNodes("Cell");
					// Cells past the repetition count are ignored, and a short row leaves its
					// remaining columns unchanged.
					for (int column = 0; column < cells.Count && column < counts.Length; column++)
					{
						string name = ((XmlElement)cells[column]).GetAttribute("Pattern");
						sequenceList[row][column] = (name == "") ? sequenceList.DefaultPattern : data.PatternList[name];
					}
				}
			}
		}
		#endregion
	}
}
