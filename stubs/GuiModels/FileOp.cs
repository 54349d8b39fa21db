// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels.Applications), which can't be had:
// the file request that a form hands to its host, and the file dialogs' remembered folder.
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Agilent.B1500.GuiModels.Applications
{
	public class FileOp
	{
		public delegate void EventHandler(object sender, FileOp.EventArgs e);

		public class EventArgs : System.EventArgs
		{
			private string[] fileNames;
			private CancelEventArgs cancelEventArgs;

			public EventArgs(string[] fileNames, CancelEventArgs e)
			{
				this.fileNames = fileNames;
				this.cancelEventArgs = e;
			}

			public EventArgs(string fileName, CancelEventArgs e) : this(new string[] { fileName }, e)
			{
			}

			public EventArgs(string fileName) : this(fileName, new CancelEventArgs())
			{
			}

			public string FileName
			{
				get { return this.fileNames[0]; }
			}

			public string[] FileNames
			{
				get { return this.fileNames; }
			}

			/// <summary>Set to keep the file dialog open (its OK is cancelled).</summary>
			public bool Cancel
			{
				get { return this.cancelEventArgs.Cancel; }
				set { this.cancelEventArgs.Cancel = value; }
			}
		}

		public static void PreserveCurrentDirectory(FileDialog dialog)
		{
			dialog.InitialDirectory = Path.GetDirectoryName(dialog.FileName);
		}
	}
}
