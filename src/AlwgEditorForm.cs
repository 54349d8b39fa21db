/*
 * Hosts an AlwgEditorUI control and surrounds it with a menu bar and four file dialogs for
 * waveform data and patterns. Each top-level menu recomputes which of its items are enabled every
 * time it opens, based on the current selection and data, and most commands are passed straight to
 * the editor's PatternEditUI or SequenceEditUI. File operations do no file reading or writing
 * here. They raise FileOp events carrying the chosen file name or names, and subscribers can call
 * back through the AlwgEditor protocol methods to read the data, the pattern list or the selected
 * pattern. The dataModified flag starts false and is set by imports and by editor change events;
 * nothing in this class resets it. Closing the form is refused while validation of the active
 * control throws.
 */
#region Using
using System;
using System.Resources;

using System.Diagnostics;
using System.Collections;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Agilent.B1500.GuiModels;
using Agilent.B1500.GuiModels.Applications;

using Agilent.B1500.Test.Methods.ServiceInterface;
#endregion

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// AlwgEditorForm の 概要の説明です。
	/// </summary>
	public class AlwgEditorForm : Agilent.B1500.GuiModels.AutoForm, Agilent.B1500.GuiModels.IMessaging
	{
		#region Instance Fields
		#region Windows Forms Designer generated controls
		/// <summary>
		/// Created in InitializeComponent and filled by the designer code. All pattern and column
		/// commands go through its PatternEditUI and SequenceEditUI, and GetData reads the sequence
		/// data from it.
		/// </summary>
		private AlwgEditorUI editorUI;

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItem_File;
        private System.Windows.Forms.MenuItem menuItem_File_ImportPatterns;
		private System.Windows.Forms.MenuItem menuItem_File_ImportALWaveform;
		private System.Windows.Forms.MenuItem menuItem_File_ExportPattern;
		private System.Windows.Forms.MenuItem menuItem_File_ExportALWaveform;
		private System.Windows.Forms.MenuItem menuItem_File_Close;
		private System.Windows.Forms.MenuItem menuItem_Pattern;
		private System.Windows.Forms.MenuItem menuItem_Pattern_New;
		private System.Windows.Forms.MenuItem menuItem_Pattern_Edit;
		private System.Windows.Forms.MenuItem menuItem_Pattern_Cut;
		private System.Windows.Forms.MenuItem menuItem_Pattern_Copy;
		private System.Windows.Forms.MenuItem menuItem_Pattern_Paste;
		private System.Windows.Forms.MenuItem menuItem_Pattern_Rename;
		private System.Windows.Forms.MenuItem menuItem_Column;
		private System.Windows.Forms.MenuItem menuItem_Column_Edit;
		private System.Windows.Forms.MenuItem menuItem_Column_Insert;
		private System.Windows.Forms.MenuItem menuItem_Column_Delete;
		private System.Windows.Forms.MenuItem menuItem_Column_Move;
		private System.Windows.Forms.MenuItem menuItem_Column_Move_ToLeft;
		private System.Windows.Forms.MenuItem menuItem_Column_Move_ToRight;
		private System.Windows.Forms.MenuItem menuItem_Column_RepeatCount;
		private System.Windows.Forms.MenuItem menuItem_Help;
		private System.Windows.Forms.MenuItem menuItem_Help_About;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuItem23;
		private System.Windows.Forms.MenuItem menuItem_Open_PatternLibraryDirectory;
		private System.Windows.Forms.MenuItem menuItem5;

		/// <summary>
		/// The export-pattern dialog is the only dialog whose InitialDirectory is changed again by
		/// the InitialDirectory property setter.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog exportPatternDialog;

		private System.Windows.Forms.OpenFileDialog importALWaveformDialog;

		private System.Windows.Forms.SaveFileDialog exportALWaveformDialog;
		private System.Windows.Forms.OpenFileDialog importPatternDialog;

		private System.ComponentModel.IContainer components;
		#endregion
		#region data fields
		//
		// Imports
		//
		private ResourceManager resources;
		//
		// data fields
		//
		private string initialDirectory;
		/// <summary>
		/// While this stays null, the title is DefaultTitle as set in InitializeComponent.
		/// </summary>
		private string extraTitle = null;
		private const string DefaultTitle = "Define ALWG Waveform";
		
		//
		// Operations
		//
		#region EventHandlers
		event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler importAlwgPatternRequested;
		/// <summary>
		/// These are the backing delegates for the four public events. The constructor seeds each
		/// one with Fallback, so the form can invoke them directly without a null check even when
		/// nobody has subscribed.
		/// </summary>
		event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler exportAlwgPatternRequested;
		event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler importAlwgDataRequested;
		event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler exportAlwgDataRequested;
		#endregion
		/// <summary>
		/// Exceptions from the dialog actions are reported through this messenger. It starts as a
		/// MessageDialog and can be replaced through SetMessenger.
		/// </summary>
		IMessenger messenger;
		ChannelMappingEditDialog channelMappingEditUI;
		bool dataModified;
		#endregion
		#region Properties
		/// <summary>
		/// The explicit add and remove accessors forward to the private field, which lets the form
		/// invoke the field directly and keep the Fallback handler in its list.
		/// </summary>
		public event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler ImportAlwgPatternRequested
		{
			add
			{
				importAlwgPatternRequested += value;
			}
			remove
			{
				importAlwgPatternRequested -= value;
			}
		}
		public event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler ExportAlwgPatternRequested
		{
			add
			{
				exportAlwgPatternRequested += value;
			}
			remove
			{
				exportAlwgPatternRequested -= value;
			}
		}
		
		public event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler ImportAlwgDataRequested
		{
			add
			{
				importAlwgDataRequested += value;
			}
			remove
			{
				importAlwgDataRequested -= value;
			}
		}
		
		public event Agilent.B1500.GuiModels.Applications.FileOp.EventHandler ExportAlwgDataRequested
		{
			add
			{
				exportAlwgDataRequested += value;
			}
			remove
			{
				exportAlwgDataRequested -= value;
			}
		}
		
		public AlwgEditorUI EditorUI
		{
			get
			{
				return editorUI;
			}
		}
		/// <summary>
		/// Setting the property to null only stores null and leaves the title unchanged. For
		/// example, after setting "X" and then null, Text stays "Define ALWG Waveform - X" while
		/// the getter returns null.
		/// </summary>
		public string ExtraTitle
		{
			set
			{
				extraTitle = value;
				if (extraTitle != null)
				{
					this.Text = DefaultTitle + " - " + extraTitle;
				}
			}
			get
			{
				return extraTitle;
			}
		}
		/// <summary>
		/// This setter updates the field used by "Open Pattern Library" and the export-pattern
		/// dialog only. The other three dialogs keep the folder assigned in the constructor.
		/// </summary>
		public string InitialDirectory
		{
			set
			{
				initialDirectory = value;
				exportPatternDialog.InitialDirectory = value;
			}
		}
		public ChannelMappingEditDialog ChannelMappingEditUI
		{
			get
			{
				return this.channelMappingEditUI;
			}
		}
		public bool DataModified
		{
			get
			{
				return this.dataModified;
			}
		}
		#endregion
		#region Constructors & Destructors
		/// <summary>
		/// InitializeComponent must run first, because it creates editorUI and the dialogs that the
		/// later steps subscribe to and configure. The AutoScaleBaseSize set here replaces the 5x12
		/// value that InitializeComponent assigned.
		/// </summary>
		public AlwgEditorForm(Form parentForm)
		{
			//
			// Windows Forms デザイナー サポートに必要です。
			//
			InitializeComponent();
			this.AutoScaleBaseSize = new Size(5, 13);
			this.Owner = parentForm;

			resources = new ResourceManager(typeof(AlwgEditorForm));
			messenger = new Agilent.B1500.GuiModels.MessageDialog();

			this.channelMappingEditUI = new ChannelMappingEditDialog(this);
			this.dataModified = false;

			// Seeding the events with Fallback guarantees that each delegate is non-null when a
			// FileOk handler or the import action invokes it.
			importAlwgPatternRequested = new Agilent.B1500.GuiModels.Applications.FileOp.EventHandler(Fallback);
			exportAlwgPatternRequested = new Agilent.B1500.GuiModels.Applications.FileOp.EventHandler(Fallback);
			importAlwgDataRequested = new Agilent.B1500.GuiModels.Applications.FileOp.EventHandler(Fallback);
			exportAlwgDataRequested = new Agilent.B1500.GuiModels.Applications.FileOp.EventHandler(Fallback);

			// Pattern-list export and import requests reuse the same dialog flow as the File menu.
			// Changes in either sub-editor mark the form's data as modified.
			editorUI.PatternEditUI.ExportRequested +=
				new EventHandler(this.patternEditUI_exportRequested);
			editorUI.PatternEditUI.ImportRequested +=
				new EventHandler(this.patternEditUI_importRequested);
			editorUI.PatternEditUI.DataModified +=
				new EventHandler(this.editorUI_dataModified);
			editorUI.SequenceEditUI.DataModified +=
				new EventHandler(this.editorUI_dataModified);

			// The chained assignment starts the field and all four dialogs at the user's Personal
			// folder.
			this.initialDirectory = this.exportPatternDialog.InitialDirectory = 
				this.importPatternDialog.InitialDirectory = 
				this.exportALWaveformDialog.InitialDirectory = 
				this.importALWaveformDialog.InitialDirectory = Environment.GetFolderPath( 
					Environment.SpecialFolder.Personal );
		}
		

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}		
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで修正しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlwgEditorForm));
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem_File = new System.Windows.Forms.MenuItem();
			this.menuItem_File_ExportALWaveform = new System.Windows.Forms.MenuItem();
			this.menuItem_File_ImportALWaveform = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem_File_ExportPattern = new System.Windows.Forms.MenuItem();
			this.menuItem_File_ImportPatterns = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem_Open_PatternLibraryDirectory = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem_File_Close = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern_New = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern_Edit = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern_Cut = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern_Copy = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern_Paste = new System.Windows.Forms.MenuItem();
			this.menuItem_Pattern_Rename = new System.Windows.Forms.MenuItem();
			this.menuItem_Column = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_Edit = new System.Windows.Forms.MenuItem();
			this.menuItem23 = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_Insert = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_Delete = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_Move = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_Move_ToLeft = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_Move_ToRight = new System.Windows.Forms.MenuItem();
			this.menuItem22 = new System.Windows.Forms.MenuItem();
			this.menuItem_Column_RepeatCount = new System.Windows.Forms.MenuItem();
			this.menuItem_Help = new System.Windows.Forms.MenuItem();
			this.menuItem_Help_About = new System.Windows.Forms.MenuItem();
			this.editorUI = new AlwgEditorUI();
			this.importALWaveformDialog = new System.Windows.Forms.OpenFileDialog();
			this.exportALWaveformDialog = new System.Windows.Forms.SaveFileDialog();
			this.exportPatternDialog = new System.Windows.Forms.SaveFileDialog();
			this.importPatternDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem_File,
																					 this.menuItem_Pattern,
																					 this.menuItem_Column,
																					 this.menuItem_Help});
			// 
			// menuItem_File
			// 
			this.menuItem_File.Index = 0;
			this.menuItem_File.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItem_File_ExportALWaveform,
																						  this.menuItem_File_ImportALWaveform,
																						  this.menuItem3,
																						  this.menuItem_File_ExportPattern,
																						  this.menuItem_File_ImportPatterns,
																						  this.menuItem7,
																						  this.menuItem_Open_PatternLibraryDirectory,
																						  this.menuItem5,
																						  this.menuItem_File_Close});
			this.menuItem_File.Text = "&File";
			this.menuItem_File.Click += new System.EventHandler(this.menuItem_File_Click);
			this.menuItem_File.Popup += new System.EventHandler(this.menuItem_File_Click);
			// 
			// menuItem_File_ExportALWaveform
			// 
			this.menuItem_File_ExportALWaveform.Index = 0;
			this.menuItem_File_ExportALWaveform.Text = "Export ALWaveform...";
			this.menuItem_File_ExportALWaveform.Click += new System.EventHandler(this.menuItem_File_ExportALWaveform_Click);
			// 
			// menuItem_File_ImportALWaveform
			// 
			this.menuItem_File_ImportALWaveform.Index = 1;
			this.menuItem_File_ImportALWaveform.Text = "Import ALWaveform...";
			this.menuItem_File_ImportALWaveform.Click += new System.EventHandler(this.menuItem_File_ImportALWaveform_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "-";
			// 
			// menuItem_File_ExportPattern
			// 
			this.menuItem_File_ExportPattern.Enabled = false;
			this.menuItem_File_ExportPattern.Index = 3;
			this.menuItem_File_ExportPattern.Text = "Export Pattern...";
			this.menuItem_File_ExportPattern.Click += new System.EventHandler(this.menuItem_File_ExportPattern_Click);
			// 
			// menuItem_File_ImportPatterns
			// 
			this.menuItem_File_ImportPatterns.Index = 4;
			this.menuItem_File_ImportPatterns.Text = "Import Patterns...";
			this.menuItem_File_ImportPatterns.Click += new System.EventHandler(this.menuItem_File_ImportPatterns_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 5;
			this.menuItem7.Text = "-";
			// 
			// menuItem_Open_PatternLibraryDirectory
			// 
			this.menuItem_Open_PatternLibraryDirectory.Index = 6;
			this.menuItem_Open_PatternLibraryDirectory.Text = "Open Pattern Library...";
			this.menuItem_Open_PatternLibraryDirectory.Click += new System.EventHandler(this.menuItem_Open_PatternLibraryDirectory_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 7;
			this.menuItem5.Text = "-";
			// 
			// menuItem_File_Close
			// 
			this.menuItem_File_Close.Index = 8;
			this.menuItem_File_Close.Text = "Close";
			this.menuItem_File_Close.Click += new System.EventHandler(this.menuItem_File_Close_Click);
			// 
			// menuItem_Pattern
			// 
			this.menuItem_Pattern.Index = 1;
			this.menuItem_Pattern.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItem_Pattern_New,
																							 this.menuItem2,
																							 this.menuItem_Pattern_Edit,
																							 this.menuItem1,
																							 this.menuItem_Pattern_Cut,
																							 this.menuItem_Pattern_Copy,
																							 this.menuItem_Pattern_Paste,
																							 this.menuItem_Pattern_Rename});
			this.menuItem_Pattern.Text = "&Pattern";
			this.menuItem_Pattern.Click += new System.EventHandler(this.menuItem_Pattern_Click);
			this.menuItem_Pattern.Popup += new System.EventHandler(this.menuItem_Pattern_Click);
			// 
			// menuItem_Pattern_New
			// 
			this.menuItem_Pattern_New.Index = 0;
			this.menuItem_Pattern_New.Text = "New";
			this.menuItem_Pattern_New.Click += new System.EventHandler(this.menuItem_Pattern_New_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuItem_Pattern_Edit
			// 
			this.menuItem_Pattern_Edit.Enabled = false;
			this.menuItem_Pattern_Edit.Index = 2;
			this.menuItem_Pattern_Edit.Text = "Edit";
			this.menuItem_Pattern_Edit.Click += new System.EventHandler(this.menuItem_Pattern_Edit_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 3;
			this.menuItem1.Text = "-";
			// 
			// menuItem_Pattern_Cut
			// 
			this.menuItem_Pattern_Cut.Enabled = false;
			this.menuItem_Pattern_Cut.Index = 4;
			this.menuItem_Pattern_Cut.Text = "Cut";
			this.menuItem_Pattern_Cut.Click += new System.EventHandler(this.menuItem_Pattern_Cut_Click);
			// 
			// menuItem_Pattern_Copy
			// 
			this.menuItem_Pattern_Copy.Enabled = false;
			this.menuItem_Pattern_Copy.Index = 5;
			this.menuItem_Pattern_Copy.Text = "Copy";
			this.menuItem_Pattern_Copy.Click += new System.EventHandler(this.menuItem_Pattern_Copy_Click);
			// 
			// menuItem_Pattern_Paste
			// 
			this.menuItem_Pattern_Paste.Enabled = false;
			this.menuItem_Pattern_Paste.Index = 6;
			this.menuItem_Pattern_Paste.Text = "Paste";
			this.menuItem_Pattern_Paste.Click += new System.EventHandler(this.menuItem_Pattern_Paste_Click);
			// 
			// menuItem_Pattern_Rename
			// 
			this.menuItem_Pattern_Rename.Enabled = false;
			this.menuItem_Pattern_Rename.Index = 7;
			this.menuItem_Pattern_Rename.Text = "Rename";
			this.menuItem_Pattern_Rename.Click += new System.EventHandler(this.menuItem_Pattern_Rename_Click);
			// 
			// menuItem_Column
			// 
			this.menuItem_Column.Index = 2;
			this.menuItem_Column.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItem_Column_Edit,
																							this.menuItem23,
																							this.menuItem_Column_Insert,
																							this.menuItem_Column_Delete,
																							this.menuItem_Column_Move,
																							this.menuItem22,
																							this.menuItem_Column_RepeatCount});
			this.menuItem_Column.Text = "&Column";
			this.menuItem_Column.Click += new System.EventHandler(this.menuItem_Column_Click);
			this.menuItem_Column.Popup += new System.EventHandler(this.menuItem_Column_Click);
			// 
			// menuItem_Column_Edit
			// 
			this.menuItem_Column_Edit.Enabled = false;
			this.menuItem_Column_Edit.Index = 0;
			this.menuItem_Column_Edit.Text = "Edit";
			this.menuItem_Column_Edit.Click += new System.EventHandler(this.menuItem_Column_Edit_Click);
			// 
			// menuItem23
			// 
			this.menuItem23.Index = 1;
			this.menuItem23.Text = "-";
			// 
			// menuItem_Column_Insert
			// 
			this.menuItem_Column_Insert.Index = 2;
			this.menuItem_Column_Insert.Text = "Insert";
			this.menuItem_Column_Insert.Click += new System.EventHandler(this.menuItem_Column_Insert_Click);
			// 
			// menuItem_Column_Delete
			// 
			this.menuItem_Column_Delete.Enabled = false;
			this.menuItem_Column_Delete.Index = 3;
			this.menuItem_Column_Delete.Text = "Delete";
			this.menuItem_Column_Delete.Click += new System.EventHandler(this.menuItem_Column_Delete_Click);
			// 
			// menuItem_Column_Move
			// 
			this.menuItem_Column_Move.Enabled = false;
			this.menuItem_Column_Move.Index = 4;
			this.menuItem_Column_Move.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.menuItem_Column_Move_ToLeft,
																								 this.menuItem_Column_Move_ToRight});
			this.menuItem_Column_Move.Text = "Move";
			// 
			// menuItem_Column_Move_ToLeft
			// 
			this.menuItem_Column_Move_ToLeft.Index = 0;
			this.menuItem_Column_Move_ToLeft.Text = "To Left";
			this.menuItem_Column_Move_ToLeft.Click += new System.EventHandler(this.menuItem_Column_Move_ToLeft_Click);
			// 
			// menuItem_Column_Move_ToRight
			// 
			this.menuItem_Column_Move_ToRight.Index = 1;
			this.menuItem_Column_Move_ToRight.Text = "To Right";
			this.menuItem_Column_Move_ToRight.Click += new System.EventHandler(this.menuItem_Column_Move_ToRight_Click);
			// 
			// menuItem22
			// 
			this.menuItem22.Index = 5;
			this.menuItem22.Text = "-";
			// 
			// menuItem_Column_RepeatCount
			// 
			this.menuItem_Column_RepeatCount.Enabled = false;
			this.menuItem_Column_RepeatCount.Index = 6;
			this.menuItem_Column_RepeatCount.Text = "Repeat Count";
			this.menuItem_Column_RepeatCount.Click += new System.EventHandler(this.menuItem_Column_RepeatCount_Click);
			// 
			// menuItem_Help
			// 
			this.menuItem_Help.Index = 3;
			this.menuItem_Help.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItem_Help_About});
			this.menuItem_Help.Text = "&Help";
			this.menuItem_Help.Visible = false;
			// 
			// menuItem_Help_About
			// 
			this.menuItem_Help_About.Index = 0;
			this.menuItem_Help_About.Text = "About";
			this.menuItem_Help_About.Click += new System.EventHandler(this.menuItem_Help_About_Click);
			// 
			// editorUI
			// 
			this.editorUI.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.editorUI.AutoScroll = true;
			this.editorUI.Location = new System.Drawing.Point(0, 0);
			this.editorUI.Name = "editorUI";
			this.editorUI.Size = new System.Drawing.Size(792, 552);
			this.editorUI.TabIndex = 1;
			// 
			// importALWaveformDialog
			// 
			this.importALWaveformDialog.DefaultExt = "xad";
			this.importALWaveformDialog.Filter = @"EasyEXPERT Alwg Data Files|*.xad|XML Files|*.xml|All Files|*.*";
			this.importALWaveformDialog.FilterIndex = 0;
			this.importALWaveformDialog.RestoreDirectory = true;
			this.importALWaveformDialog.Title = "Import ALWaveform";
			// 
			// exportALWaveformDialog
			// 
			this.exportALWaveformDialog.DefaultExt = "xad";
			this.exportALWaveformDialog.Filter = @"EasyEXPERT Alwg Data Files|*.xad|XML Files|*.xml|All Files|*.*";
			this.exportALWaveformDialog.RestoreDirectory = true;
			this.exportALWaveformDialog.Title = "Export ALWaveform";
			this.exportALWaveformDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.exportALWaveformDialog_FileOk);
			// 
			// exportPatternDialog
			// 
			this.exportPatternDialog.DefaultExt = "xap";
			this.exportPatternDialog.Filter = @"EasyEXPERT Alwg Pattern Files|*.xap|XML Files|*.xml|All Files|*.*";
			this.exportPatternDialog.RestoreDirectory = true;
			this.exportPatternDialog.Title = "Export Alwg Pattern";
			this.exportPatternDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.exportPatternDialog_FileOk);
			// 
			// importPatternDialog
			// 
			this.importPatternDialog.DefaultExt = "xap";
			this.importPatternDialog.Filter = @"EasyEXPERT Alwg Pattern Files|*.xap|XML Files|*.xml|All Files|*.*";
			this.importPatternDialog.FilterIndex = 0;
			this.importPatternDialog.Multiselect = true;
			this.importPatternDialog.RestoreDirectory = true;
			this.importPatternDialog.Title = "Import Alwg Pattern";
			this.importPatternDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.importPatternDialog_FileOk);
			// 
			// AlwgEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(792, 553);
			this.Controls.Add(this.editorUI);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(400, 277);
			this.Name = "AlwgEditorForm";
			this.Text = DefaultTitle;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AlwgEditorForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers
		private void menuItem_File_ImportPatterns_Click(object sender, System.EventArgs e)
		{
			this.ShowImportPatternDialog();
		}

		private void menuItem_File_ExportPattern_Click(object sender, System.EventArgs e)
		{
			this.ShowExportPatternDialog();
		}

		private void menuItem_File_ImportALWaveform_Click(object sender, System.EventArgs e)
		{
			this.ShowImportALWaveformDialog();
		}

		private void menuItem_File_ExportALWaveform_Click(object sender, System.EventArgs e)
		{
			this.ShowExportALWaveformDialog();
		}

		private void menuItem_File_Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem_Column_Edit_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.EditColumn();
		}

		private void menuItem_Column_Insert_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.InsertColumn();
		}

		private void menuItem_Column_Delete_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.DeleteColumn();
		}

		private void menuItem_Column_Move_ToLeft_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.MoveColumnToLeft();
		}

		private void menuItem_Column_Move_ToRight_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.MoveColumnToRight();
		}

		private void menuItem_Column_RepeatCount_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.RepeatCount();
		}

		private void menuItem_Pattern_New_Click(object sender, System.EventArgs e)
		{
			this.editorUI.PatternEditUI.NewPattern();
		}

		private void menuItem_Pattern_Edit_Click(object sender, System.EventArgs e)
		{
			this.editorUI.PatternEditUI.EditPattern();
		}

		private void menuItem_Pattern_Cut_Click(object sender, System.EventArgs e)
		{
			this.editorUI.PatternEditUI.CutPattern();
		}

		private void menuItem_Pattern_Copy_Click(object sender, System.EventArgs e)
		{
			this.editorUI.PatternEditUI.CopyPattern();
		}

		private void menuItem_Pattern_Paste_Click(object sender, System.EventArgs e)
		{
			this.editorUI.PatternEditUI.PastePattern();
		}

		private void menuItem_Pattern_Rename_Click(object sender, System.EventArgs e)
		{
			this.editorUI.PatternEditUI.RenamePattern();
		}

		private void menuItem_Help_About_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// This handler is attached to both Click and Popup, so the states are recomputed each time
		/// the File menu opens. Both waveform items are enabled only when PatternSequenceList has
		/// at least one entry. Export Pattern is enabled only when exactly one item is selected;
		/// for example, with 2 selected it is disabled.
		/// </summary>
		private void menuItem_File_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.UpdateRepeatCount();
			if ( this.GetData().PatternSequenceList.Count == 0 )
			{
				this.menuItem_File_ExportALWaveform.Enabled = false;
				this.menuItem_File_ImportALWaveform.Enabled = false;
			}
			else
			{
				this.menuItem_File_ExportALWaveform.Enabled = true;
				this.menuItem_File_ImportALWaveform.Enabled = true;
			}
			if ( this.editorUI.PatternEditUI.PatternListView.SelectedItems.Count == 0 )
			{
				this.menuItem_File_ExportPattern.Enabled = false;
			}
			else if ( this.editorUI.PatternEditUI.PatternListView.SelectedItems.Count == 1 )
			{
				this.menuItem_File_ExportPattern.Enabled = true;
			}
			else if ( this.editorUI.PatternEditUI.PatternListView.SelectedItems.Count > 1 )
			{
				this.menuItem_File_ExportPattern.Enabled = false;
			}
		}

		/// <summary>
		/// The enabled states follow the selection count in the pattern list. With none selected,
		/// only Paste can be enabled, and only if a copied pattern exists. With exactly one
		/// selected, Edit, Cut, Copy and Rename are enabled. With more than one, only Cut and Copy
		/// are enabled, and Paste again depends on HasCopiedPattern.
		/// </summary>
		private void menuItem_Pattern_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.UpdateRepeatCount();

			if ( this.editorUI.PatternEditUI.PatternListView.SelectedItems.Count == 0 )
			{
				if ( this.editorUI.PatternEditUI.HasCopiedPattern )
				{
					this.menuItem_Pattern_Edit.Enabled = false;
					this.menuItem_Pattern_Cut.Enabled = false;
					this.menuItem_Pattern_Copy.Enabled = false;
					this.menuItem_Pattern_Paste.Enabled = true;
					this.menuItem_Pattern_Rename.Enabled = false;
				}
				else
				{
					this.menuItem_Pattern_Edit.Enabled = false;
					this.menuItem_Pattern_Cut.Enabled = false;
					this.menuItem_Pattern_Copy.Enabled = false;
					this.menuItem_Pattern_Paste.Enabled = false;
					this.menuItem_Pattern_Rename.Enabled = false;
				}
			}
			else if ( this.editorUI.PatternEditUI.PatternListView.SelectedItems.Count == 1 )
			{
				this.menuItem_Pattern_Edit.Enabled = true;
				this.menuItem_Pattern_Cut.Enabled = true;
				this.menuItem_Pattern_Copy.Enabled = true;
				this.menuItem_Pattern_Rename.Enabled = true;
				if ( this.editorUI.PatternEditUI.HasCopiedPattern )
				{
					this.menuItem_Pattern_Paste.Enabled = true;
				}
				else
				{
					this.menuItem_Pattern_Paste.Enabled = false;
				}
			}
			else if ( this.editorUI.PatternEditUI.PatternListView.SelectedItems.Count > 1 )
			{
				this.menuItem_Pattern_Edit.Enabled = false;
				this.menuItem_Pattern_Cut.Enabled = true;
				this.menuItem_Pattern_Copy.Enabled = true;
				this.menuItem_Pattern_Rename.Enabled = false;
				if ( this.editorUI.PatternEditUI.HasCopiedPattern )
				{
					this.menuItem_Pattern_Paste.Enabled = true;
				}
				else
				{
					this.menuItem_Pattern_Paste.Enabled = false;
				}
			}
		}

		private void menuItem_Column_Click(object sender, System.EventArgs e)
		{
			this.editorUI.SequenceEditUI.UpdateRepeatCount();

			// Insert is recomputed only when the sequence list is non-empty; otherwise it keeps
			// its last state, which starts out enabled. It allows insertion while SequenceLength
			// is below SequenceEditController.MAX_COLUMNS.
			if ( this.GetData().PatternSequenceList.Count > 0 )
			{
				this.menuItem_Column_Insert.Enabled =
					(this.GetData().PatternSequenceList.SequenceLength < SequenceEditController.MAX_COLUMNS);
			}

			// The entries are column indexes, which the loop below casts to int.
			ArrayList clickedColumns = this.editorUI.SequenceEditUI.ClickedColumns;
			if ( clickedColumns.Count > 0 )
			{
				this.menuItem_Column_Delete.Enabled = true;
				this.menuItem_Column_RepeatCount.Enabled = true;

				bool isLeftMovable = false;
				bool isRightMovable = false;
				// The selection can move left if some selected column is not column 0 and its left
				// neighbour is unselected. The rule for right is the mirror image, using the last
				// column. For example, with 3 columns and {0,1} selected, column 1's left
				// neighbour is selected and column 0 is at the edge, so only "To Right" is
				// enabled.
				for ( int i = 0; i < clickedColumns.Count; i++ )
				{
					if ( (int)clickedColumns[i] != 0 &&
						(! clickedColumns.Contains((int)clickedColumns[i] - 1)) )
					{
						isLeftMovable = true;
					}
					if ( (int)clickedColumns[i] != editorUI.SequenceEditUI.NumberOfColumns - 1 &&
						(! clickedColumns.Contains((int)clickedColumns[i] + 1)) )
					{
						isRightMovable = true;
					}
				}
				// When neither direction is possible, only the parent Move item is disabled; the
				// To Left and To Right items keep their earlier states.
				if ( ! isLeftMovable && ! isRightMovable )
				{
					this.menuItem_Column_Move.Enabled = false;
				}
				else
				{
					if ( isLeftMovable )
					{
						this.menuItem_Column_Move.Enabled = true;
						this.menuItem_Column_Move_ToLeft.Enabled = true;
					}
					else
					{
						this.menuItem_Column_Move_ToLeft.Enabled = false;
					}
					if ( isRightMovable )
					{
						this.menuItem_Column_Move.Enabled = true;
						this.menuItem_Column_Move_ToRight.Enabled = true;
					}
					else
					{
						this.menuItem_Column_Move_ToRight.Enabled = false;
					}
				}
				// Edit needs exactly one clicked column and a non-empty sequence list.
				if ( clickedColumns.Count == 1 && this.GetData().PatternSequenceList.Count > 0 )
				{
					this.menuItem_Column_Edit.Enabled = true;
				}
				else
				{
					this.menuItem_Column_Edit.Enabled = false;
				}
			}
			else
			{
				this.menuItem_Column_Edit.Enabled = false;
				this.menuItem_Column_Delete.Enabled = false;
				this.menuItem_Column_Move.Enabled = false;
				this.menuItem_Column_RepeatCount.Enabled = false;
			}
		}			
		#endregion
		#region Actions
		#region Export pattern
		/// <summary>
		/// A null pattern from GetSelectedPatternForExport means no dialog is shown. Otherwise the
		/// pattern name is offered as the file name, and the actual export happens in
		/// exportPatternDialog_FileOk while the dialog is still open. Only NlsException and
		/// SystemException are caught and reported.
		/// </summary>
		private void ShowExportPatternDialog()
		{
			try
			{
				IAlwgPattern pattern = this.editorUI.PatternEditUI.GetSelectedPatternForExport();
				if ( pattern != null )
				{
					exportPatternDialog.FileName = pattern.Name;
					exportPatternDialog.ShowDialog();						
				}
			}
			catch (Agilent.B1500.Nls.NlsException exception)
			{
				this.messenger.Notify( exception );
			}
			catch ( System.SystemException exception)
			{
				this.messenger.Notify( exception );
			}
		}
		
		/// <summary>
		/// Subscribers receive the dialog's CancelEventArgs and can set Cancel to keep the save
		/// dialog open. The directory is preserved only when nobody cancelled. The finally block
		/// restores the cursor even if a subscriber throws.
		/// </summary>
		private void exportPatternDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.exportAlwgPatternRequested( this, new Agilent.B1500.GuiModels.Applications.FileOp.EventArgs(exportPatternDialog.FileName, e) );
				if ( ! e.Cancel )
				{
					Agilent.B1500.GuiModels.Applications.FileOp.PreserveCurrentDirectory( exportPatternDialog );
				}
			}
			finally
			{
				Cursor.Current = previousCursor;
			}
		}
		#endregion
		#region Import pattern
		private void ShowImportPatternDialog()
		{
			try
			{
				this.importPatternDialog.ShowDialog();
			}
			catch (Agilent.B1500.Nls.NlsException exception)
			{
				this.messenger.Notify( exception );
			}
			catch ( System.SystemException exception)
			{
				this.messenger.Notify( exception );
			}
		}

		/// <summary>
		/// Because the dialog allows multiple selection, all chosen files are passed together as
		/// FileNames in one event.
		/// </summary>
		private void importPatternDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.importAlwgPatternRequested( this, new Agilent.B1500.GuiModels.Applications.FileOp.EventArgs(importPatternDialog.FileNames, e) );
				// Only when the import is not cancelled are the pattern view refreshed, the
				// directory kept and the data marked modified.
				if ( ! e.Cancel )
				{
					this.EditorUI.PatternEditUI.UpdateView();
					Agilent.B1500.GuiModels.Applications.FileOp.PreserveCurrentDirectory( importPatternDialog );
					this.SetDataModified();
				}
			}
			finally
			{			
				Cursor.Current = previousCursor;
			}
		}

		private void patternEditUI_exportRequested(object sender, System.EventArgs e)
		{
			this.ShowExportPatternDialog();
		}

		private void patternEditUI_importRequested(object sender, System.EventArgs e)
		{			
			this.ShowImportPatternDialog();
		}
		#endregion
		#region Export ALWaveform
		/// <summary>
		/// Validation of the active control runs before the dialog opens, and any exception it
		/// throws is ignored here, unlike in AlwgEditorForm_Closing, where it cancels the close.
		/// </summary>
		private void ShowExportALWaveformDialog()
		{
			try
			{
				Agilent.B1500.GuiModels.ActiveControlValidater.Validate( this );
			}
			catch
			{
			}

			try
			{
				this.exportALWaveformDialog.ShowDialog();
			}
			catch (Agilent.B1500.Nls.NlsException exception)
			{
				this.messenger.Notify( exception );
			}
			catch ( System.SystemException exception)
			{
				this.messenger.Notify( exception );
			}
		}
		
		/// <summary>
		/// This follows the same cancel, preserve-directory and cursor-restore flow as
		/// exportPatternDialog_FileOk.
		/// </summary>
		private void exportALWaveformDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				this.exportAlwgDataRequested( this, new Agilent.B1500.GuiModels.Applications.FileOp.EventArgs(exportALWaveformDialog.FileName, e) );
				if ( ! e.Cancel )
				{
					Agilent.B1500.GuiModels.Applications.FileOp.PreserveCurrentDirectory( exportALWaveformDialog );
				}
			}
			finally
			{
				Cursor.Current = previousCursor;
			}
		}
		#endregion
		#region Import ALWaveform
		/// <summary>
		/// Unlike the other three dialogs, this one has no FileOk handler. The event is raised
		/// after ShowDialog returns OK, with event arguments that carry no CancelEventArgs, so
		/// subscribers cannot keep the dialog open.
		/// </summary>
		private void ShowImportALWaveformDialog()
		{
			try
			{
				if ( importALWaveformDialog.ShowDialog() == DialogResult.OK )
				{
					Cursor previousCursor = Cursor.Current;
					Cursor.Current = Cursors.WaitCursor;
					try
					{
						this.importAlwgDataRequested( this, new Agilent.B1500.GuiModels.Applications.FileOp.EventArgs(importALWaveformDialog.FileName) );
						// After the data is replaced, both views are refreshed and the sequence
						// selection is cleared. If the event handler throws an NlsException or
						// SystemException, these steps are skipped: the inner finally restores the
						// cursor and the outer catch reports the error.
						this.editorUI.PatternEditUI.UpdateView(true);
						this.editorUI.SequenceEditUI.ClearSelection();
						this.editorUI.SequenceEditUI.UpdateView();
						this.editorUI.AssertSynchronize();
						this.SetDataModified();
						
						this.editorUI.SequenceEditUI.ClearSelection();
					}
					finally
					{			
						Cursor.Current = previousCursor;
					}
				}
			}
			catch (Agilent.B1500.Nls.NlsException exception)
			{
				this.messenger.Notify( exception );
			}
			catch ( System.SystemException exception)
			{
				this.messenger.Notify( exception );
			}
		}
		#endregion
		#region Editor UI event
		private void editorUI_dataModified(object sender, System.EventArgs e)
		{
			this.SetDataModified();
		}
		#endregion
		#endregion
		#region Helpers
		private void SetDataModified()
		{
			this.dataModified = true;
		}
		#endregion
		#region Fallback
		/// <summary>
		/// This empty handler is seeded into the four events by the constructor. It ignores its
		/// arguments, so raising an event with no other subscribers has no effect.
		/// </summary>
		private void Fallback(object sender, Agilent.B1500.GuiModels.Applications.FileOp.EventArgs args)
		{
		}		
		#endregion
		#endregion
		#region AlwgEditor Protocol

		/// <summary>
		/// These protocol methods let event subscribers read the editor's state while handling a
		/// request; for example, an export handler can fetch the pattern selected for export.
		/// </summary>
		public IAlwgPattern GetSelectedPatternForExport()
		{
			return this.editorUI.PatternEditUI.GetSelectedPatternForExport();
		}
		
		public IAlwgData GetData()
		{
			// The returned object is the Proxy of the sequence editor's data. The menu handlers
			// also use it to check PatternSequenceList.
			return this.editorUI.SequenceEditUI.AlwgData.Proxy;
		}
		public IAlwgPatternList GetPatternList()
		{
			return this.editorUI.PatternEditUI.GetPatternList();
		}
		/// <summary>
		/// The warning text is a resource string with the pattern name appended. The method returns
		/// true only when the user presses OK.
		/// </summary>
		public bool ConfirmOverwritePattern(string patternName)
		{
			return ( MessageBox.Show( resources.GetString("OverwritePatternConfirmation.NlsMessage")+patternName, resources.GetString("OverwritePatternInstruction.NlsMessage"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.OK );
		}
		#endregion
		#region IMessaging implementation
		/// <summary>
		/// A null argument is ignored, so the previous messenger stays in use.
		/// </summary>
		public void SetMessenger(Agilent.B1500.GuiModels.IMessenger messenger)
		{
			if ( messenger != null )
			{
				this.messenger = messenger;
			}
		}
		#endregion
		#region Form Event Handlers
		/// <summary>
		/// Any exception from validating the active control cancels the close, so the form stays
		/// open until the value is accepted.
		/// </summary>
		private void AlwgEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				Agilent.B1500.GuiModels.ActiveControlValidater.Validate( this );
			}
			catch
			{
				e.Cancel = true;
			}
		}
		#endregion

		private void menuItem_Open_PatternLibraryDirectory_Click(object sender, System.EventArgs e)
		{
			// Opens the initialDirectory folder through the system shell. The folder is the
			// Personal folder unless InitialDirectory has been set.
			System.Diagnostics.Process.Start( this.initialDirectory );
		}
	}
}
