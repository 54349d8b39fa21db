/*
 * Edits arbitrary-waveform pattern shapes, each a list of time and voltage pivots, and writes them
 * back to the shared pattern list and pattern sequence. The form opens in one of three modes: one
 * named pattern, one sequence cell given by row and column, or every row of one sequence column.
 * Each pattern becomes a WavePatternClass shown by a WavePatternEditors control, and both are kept
 * with the channel's port address in a WavePatternGuiCell inside wavePatternGuiArray. A
 * WavePatternListClass holds undo and redo state and raises events that enable or disable the
 * toolbar buttons and menus, while TimeScaleManagement links every wave to its graph scale.
 * Commands from menus, buttons and the toolbar go to whichever editor is selected. Saving reads
 * PatternUI and, after renames or new patterns, SequenceUI, so both must be assigned before any
 * save runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Resources ;
using System.Globalization;
using System.Threading;
using Agilent.B1500.DataModels ;
using Agilent.B1500.GuiModels;
using Agilent.B1500.Nls;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// Description: 
	///		1). In the WavePatternEditor perspective, there are three kind of sub components:
	/// WavePatternClass: One object of  stands for a kind of channel's pattern.
	/// WavePatternEditors: One object of  stands for an block on the GUI interface with title line,
	/// graph editor and pivot info line.
	/// WavePatternListClass:  is just a list to store a set of  objects. 
	/// 
	/// 2) .We can open the WavePatternEditorForm by three way separately.
	///     A). public WavePatternEditorForm(string patternName, IAlwgPatternListProxy patternList)
	/// 	B). public WavePatternEditorForm(int column, IAlwgDataProxy data)
	/// 	C). public WavePatternEditorForm(int column, int row, IAlwgDataProxy data)
	/// </summary> 
	public class WavePatternEditorForm : AutoForm
	{
		#region DataMember
		/// <summary>
		/// Assigned through PatternUI; the save and Save As paths call IsValidPatternName and
		/// RefreshImage on it with no null check.
		/// </summary>
		private PatternEditUI itPatternUI;
		/// <summary>
		/// Assigned through SequenceUI; refreshed for the current column after a save or Save As
		/// that touches the sequence.
		/// </summary>
		private SequenceEditUI itSequenceUI;
		/// <summary>
		/// Holds every edited pattern plus undo and redo history; assign it through WpList so the
		/// four undo and redo handlers get attached.
		/// </summary>
		private WavePatternListClass wpList ;
		/// <summary>
		/// Reference point pane, created only by the column constructor; both single-pattern
		/// constructors leave it null.
		/// </summary>
		private SetRefPoint rfp;

		/// <summary>
		/// Scrolling host ("scrollPane") for the editors; single mode fills it with one editor,
		/// column mode stacks editors docked to the top.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Host for the reference point pane; the single-pattern constructors hide and dispose it
		/// because they create no such pane.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel wavePatternEditorPane;
		private System.Windows.Forms.Panel toolBarPane;
		/// <summary>
		/// Clicking this banner pops up the same context menu that right-clicking the editor pane
		/// shows.
		/// </summary>
		private System.Windows.Forms.Button wavePatternEditorBanner;
		private System.Windows.Forms.ToolBar wavePatternEditorToolbar;
		/// <summary>
		/// Stays hidden until ColumnNo is set to zero or more, and then shows the 1-based column
		/// number.
		/// </summary>
		private System.Windows.Forms.Label sequenceLabel;
		private System.Windows.Forms.ContextMenu wavePatternEditorContextMenu;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuDisplay;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem contextCancel;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem contextAddPivot;
		private System.Windows.Forms.MenuItem contextDeletePivot;
		private System.Windows.Forms.MenuItem menuAddPivot;
		private System.Windows.Forms.MenuItem menuDeletePivot;
		private System.Windows.Forms.MenuItem menuSetDisplayChannel;
		private System.Windows.Forms.MenuItem menuUndo;
		private System.Windows.Forms.MenuItem menuRedo;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuSameAsLeft;
		private System.Windows.Forms.MenuItem contextSave;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem contextDisplay;
		private System.Windows.Forms.MenuItem contextDisplayChannel;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem_ClipboardCopy;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem_ClipboardPaste;
		private System.Windows.Forms.MenuItem contextMenu_ClipboardCopy;
		private System.Windows.Forms.MenuItem contextMenu_ClipboardPaste;
		
		/// <summary>
		/// Container that owns the menus added in initialize, so Dispose releases them along with
		/// the form.
		/// </summary>
		private System.ComponentModel.IContainer components;
	
		/// <summary>
		/// Backing delegate for wavePatternEditorForm_Closed; raised once by the Closed handler
		/// after the form has disposed itself.
		/// </summary>
		private WavePatternEditorFormClosed _formClosed ;
		/// <summary>
		/// Pairs each WavePatternClass with its graph scale; refreshWavePatternEditorForm adds a
		/// pair for each editor it creates later.
		/// </summary>
		private TimeScaleManagement timeScale;
		///Inner Ctrl
		private System.Windows.Forms.Button buttonUndo;
		private System.Windows.Forms.Button buttonRedo;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonDelete;
		
		/// <summary>
		/// Created in InitializeComponent; supplies the form icon and every message box text looked
		/// up by key.
		/// </summary>
		private ResourceManager resources;

		/// <summary>
		/// One WavePatternGuiCell per editor. In column mode, cell i is built from sequence row i,
		/// and the save paths use that index as the row when rowNo is -1; editors added later are
		/// appended at the end.
		/// </summary>
		private ArrayList wavePatternGuiArray = new ArrayList() ;

		/// <summary>
		/// The column of SequenceEditUI.
		/// </summary>
		private int columnNo = -1;

		/// <summary>
		/// The row of SequenceEditUI.
		/// </summary>
		private int rowNo = -1;

		/// <summary>
		/// this dialog show single one or more .
		/// </summary>
		private bool isSingle = false;		

		/// <summary>
		/// Stays null in the pattern-name constructor, so every use of it sits behind a columnNo
		/// check.
		/// </summary>
		private IAlwgDataProxy itAlwgData;
		/// <summary>
		/// Pattern list used for name lookups, creating patterns and signalling list changes.
		/// </summary>
		private IAlwgPatternListProxy itAlwgPatternList;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem contextEdit;
		private System.Windows.Forms.MenuItem contextUndo;
		private System.Windows.Forms.MenuItem contextRedo;
	
		// Save As patch code start
		private System.Windows.Forms.MenuItem menuSaveAs;
		private System.Windows.Forms.MenuItem contextSaveAs;
		
		// Save As patch code end
		
		#endregion
		
		#region Public Events

		public event WavePatternEditorFormClosed wavePatternEditorForm_Closed
		{
			// Adds a handler without a lock: it reads the current delegate, builds the combined
			// one, and swaps it in only if no other thread changed the field in between, retrying
			// otherwise.
			add
				{									
					WavePatternEditorFormClosed original ;
					WavePatternEditorFormClosed modified;

					do
					{
						original = this._formClosed ;
						modified = (WavePatternEditorFormClosed)System.Delegate.Combine(original,value) ;
					} while ( System.Threading.Interlocked.CompareExchange(ref _formClosed,modified,original) !=original) ;
			}
			
			// Removes a handler with the same compare-and-swap retry loop as add, so an add and a
			// remove racing on two threads cannot lose each other's change.
			remove
			{								
				WavePatternEditorFormClosed original ;
				WavePatternEditorFormClosed modified;

				do
				{
					original = this._formClosed ;
					modified = (WavePatternEditorFormClosed)System.Delegate.Remove(original,value) ;
				} while ( System.Threading.Interlocked.CompareExchange(ref _formClosed,modified,original) !=original) ;									
			}
		}		
		#endregion
		
		#region Public operations

		/// <summary>
		/// Setter.Set the PatternEditUI which create a WavePatternEditorForm when PatternEditUI's Edit Existed Pattern button or Create New Pattern button
		/// pressed.
		/// </summary>
		public PatternEditUI PatternUI
		{
			set
			{
				// Must be set before Save or Save As runs, since both dereference this reference.
				itPatternUI = value;
			}
		}

		/// <summary>
		/// Setter.Set the ScheduleCircle which create a WavePatternEditorForm when user press ScheduleCircle's Wave Pattern button or user double click
		/// corresponding ScheduleCircle.
		/// </summary>
		public SequenceEditUI SequenceUI
		{
			set
			{
				// Only needed once a save creates or renames a pattern inside a sequence column.
				itSequenceUI = value;
			}
		}

		/// <summary>
		/// Get given .
		/// </summary>
		public WavePatternGuiCell this[int index]
		{
			// Casts the cell at index; an index outside 0..count-1 throws from ArrayList.
			get
			{
				return (WavePatternGuiCell)wavePatternGuiArray[index] ;
			}
		}

		/// <summary>
		/// Setting zero or more also retitles the form and shows the label using a 1-based number,
		/// for example column 0 shows "Column No. 1". The pattern-name constructor never sets it,
		/// so it stays -1 and saving skips all sequence updates.
		/// </summary>
		public int ColumnNo
		{
			set
			{
				columnNo = value;

				/// Indicates it opened by double clicking .
				if(columnNo >= 0)
				{
					this.Text = "Pattern Editor: Column No. " + (columnNo +1).ToString(); 
					sequenceLabel.Visible = true;
					sequenceLabel.Text = "Column No. " + (columnNo +1) ; 
				}

			}
			get
			{
				return columnNo;
			}
		}

		/// <summary>
		/// -1 means the form covers a whole column and the array index stands for the sequence row;
		/// any other value is the single row that gets saved.
		/// </summary>
		public int RowNo
		{
			set
			{
				rowNo = value;
			}
			get
			{
				return rowNo;
			}
		}
		

		/// <summary>
		/// Each assignment attaches the form's undo and redo handlers to the new list; Dispose
		/// detaches them from whichever list is current at that time.
		/// </summary>
		public WavePatternListClass WpList
		{
			set
			{
				wpList = value ;
				wpList.undoDisable += new WavePatternListClass.WavePatternUndoDisableHandler(this.undoDisable);
				wpList.undoEnable += new WavePatternListClass.WavePatternUndoEnableHandler(this.undoEnable);

				wpList.redoDisable += new WavePatternListClass.WavePatternRedoDisableHandler(this.redoDisable);
				wpList.redoEnable += new WavePatternListClass.WavePatternRedoEnableHandler(this.redoEnable);

			}
			get
			{
				return wpList;
			}
		}

		#endregion

		#region Public constructors

		/// <summary>
		/// Single-pattern mode for a named entry of the pattern list; isSingle must be set before
		/// initialize so later calls can read it.
		/// </summary>
		public WavePatternEditorForm(string patternName , IAlwgPatternListProxy patternList)
		{
			isSingle = true;
			initialize();
			this.Text = "Pattern Editor: " + patternName;

			// Looks the pattern up by name; the shape is handed to WavePatternClass as a time and
			// voltage pivot list.
			IAlwgPattern iap = patternList.Proxy[patternName];
			itAlwgPatternList = patternList;

			// These subscriptions let pivot edits inside the wave switch the delete and add
			// controls on and off.
			WavePatternClass wp = new WavePatternClass(patternName,iap.Shape as IAlwgTimeAndVoltagePivotList);
			wp.pivotDeleteEnable += new WavePatternClass.PivotDeleteEnableHandler(pivotDeleteEnable);
			wp.pivotDeleteDisable += new WavePatternClass.PivotDeleteDisableHandler(pivotDeleteDisable);
			wp.pivotAddEnable += new WavePatternClass.PivotAddEnableHandler(pivotAddEnable);
						
			// With only one editor it fills panel1 and is selected at once, so
			// selectedWavePatternEditors finds it for every command.
			WavePatternEditors editor = new WavePatternEditors(wp,true) ;
			panel1.Controls.Add(editor) ;
			editor.Dock = DockStyle.Fill ;
			editor.BringToFront() ;
			editor.Selected = true ;
			// The graph editor raises its own add-enable event, which drives the same add
			// controls.
			editor.Ge.pivotAddEnable += new WavePatternGraphEditor.PivotAddEnableDelegate(pivotAddEnable);

			/// Can Not To Modify Channel Setting Since There Is Only One WavePatternEditors!!
			menuSetDisplayChannel.Enabled = false;
			// The channel display choice stays off on both menus because there is only one editor
			// to show.
			contextDisplayChannel.Enabled = false;
			
			/// Setup The WavePatternEditorForm Data Related To The Single WavePatternEditors.
			wavePatternGuiArray.Add( new WavePatternGuiCell( editor , wp , new PortAddress(patternName,0) ));

			/// Create A WpList Instance And Store This WavePattern Data.
			WpList = new WavePatternListClass() ;
			// WpList was assigned on the line above, so the undo and redo handlers are already
			// attached when the wave is added.
			wpList.addWavePattern(wp) ;

			/// Setup Time Scaler Instance For Management.
			ArrayList waveList = new ArrayList() ;
			waveList.Add(wp) ;

			ArrayList scalerList = new ArrayList() ;
			// A single scale is paired with the single wave; time-scale management still works
			// with a list of one.
			scalerList.Add(editor.Ge.GraphScale) ;			
			
			timeScale = new TimeScaleManagement(waveList,scalerList) ;

			/// Dispose Reference Control!!
			this.panel2.Visible = false ;
			// Hides and disposes the reference pane host, leaving rfp null; next, the add controls
			// are enabled only while the pivot count is below MAXIMUM_PIVOTS_NUM.
			this.panel2.Dispose() ;

			/// Ctrl the Add and Delete Button status.
			pivotAddEnable( !( wp.Pivots.Count >= WavePatternClass.MAXIMUM_PIVOTS_NUM ) ) ;			
		}

		/// <summary>
		/// Single-cell mode for the pattern at sequence row and column; it keeps the data proxy so
		/// that saving can write back to that one cell.
		/// </summary>
		public WavePatternEditorForm(int column , int row , IAlwgDataProxy data )
		{			
			isSingle = true;
			initialize();

			itAlwgData = data ;
			itAlwgPatternList = data.PatternList ;

			IAlwgPatternSequenceList sequenceList = itAlwgData.Proxy.PatternSequenceList ;
			// The sequence list is indexed by row first and column second.
			IAlwgPattern pattern = sequenceList[row][column] ;								
			string patternName = pattern.Name ;
			// A cell holding the default placeholder gets a fresh name "UntitledN" using the
			// smallest N not yet in the pattern list; for example, with Untitled1 and Untitled2
			// present it becomes Untitled3. Because that name is not in the list, saving later
			// asks the user for a real name.
			if( patternName.Equals( sequenceList.DefaultPattern.Name ) )
			{
				int def = 1 ;
				while( true )
				{
					if( itAlwgPatternList.Proxy.IndexOf("Untitled" + def.ToString()) == -1 )
					{
						patternName = "Untitled" + def.ToString() ;
						break ;						
					}

					/// In Order To Avoid One Possilbe Case!!
					++ def ;
				}
			}

			// The wave is built from the cell's shape under the possibly replaced name, while the
			// stored pattern keeps its own name.
			WavePatternClass wp = new WavePatternClass(patternName, pattern.Shape as IAlwgTimeAndVoltagePivotList);
			wp.pivotDeleteEnable += new WavePatternClass.PivotDeleteEnableHandler(pivotDeleteEnable);
			wp.pivotDeleteDisable += new WavePatternClass.PivotDeleteDisableHandler(pivotDeleteDisable);
			wp.pivotAddEnable += new WavePatternClass.PivotAddEnableHandler(pivotAddEnable);

			// The editor is labelled with the row's channel name; the same port address is stored
			// in the cell below.
			WavePatternEditors editor = new WavePatternEditors( new PortAddress ( sequenceList[row].Channel.Name,0 ) ,wp,true);
			panel1.Controls.Add(editor) ;
			editor.Dock = DockStyle.Fill ;
			editor.BringToFront() ;
			editor.Selected = true ;
			editor.Ge.pivotAddEnable += new WavePatternGraphEditor.PivotAddEnableDelegate(pivotAddEnable);
			
			/// Can Not To Modify Channel Setting Since There Is Only One WavePatternEditors!!
			menuSetDisplayChannel.Enabled = false;
			contextDisplayChannel.Enabled = false;

			/// Setup The WavePatternEditorForm Data Related To The Single WavePatternEditors.
			wavePatternGuiArray.Add( new WavePatternGuiCell( editor , wp , new PortAddress(sequenceList[row].Channel.Name,0) ));

			/// Create A WpList Instance And Store This WavePattern Data.
			WpList = new WavePatternListClass() ;
			wpList.addWavePattern(wp) ;

			/// Setup Time Scaler Instance For Management.
			ArrayList waveList = new ArrayList() ;
			waveList.Add(wp) ;

			ArrayList scalerList = new ArrayList() ;
			scalerList.Add(editor.Ge.GraphScale) ;			
			
			// Time scaling is wired to the single wave and its graph scale, as in the pattern-name
			// constructor.
			timeScale = new TimeScaleManagement(waveList,scalerList) ;

			/// Record The WavePatternEditorForm Indexs Reaped From The GUI Interface.
			ColumnNo = column;
			RowNo = row;			

			/// Dispose Reference Control!!
			this.panel2.Visible = false ;
			// The single-cell view has no reference pane either, so its host panel is removed
			// here.
			this.panel2.Dispose() ;

			/// Ctrl the Add and Delete Button status.
			pivotAddEnable( !( wp.Pivots.Count >= WavePatternClass.MAXIMUM_PIVOTS_NUM ) ) ;			
			
		}

		/// <summary>
		/// Column mode: one editor per sequence row at this column, stacked in panel1, with a
		/// shared reference point pane beneath.
		/// </summary>
		public WavePatternEditorForm(int column , IAlwgDataProxy data )
		{			
			isSingle = false;
			initialize();
			// Graph scales collected in row order, paired with the waves in list for
			// TimeScaleManagement.
			ArrayList ScalerList = new ArrayList() ;

			/// Build the WavePatternList for this WavePatternEditorForm's Management.
			itAlwgData = data ;
			itAlwgPatternList = data.PatternList ;

			IAlwgPatternSequenceList sequenceList = itAlwgData.Proxy.PatternSequenceList ;
			WavePatternListClass wavePatternList = new WavePatternListClass();			
			ArrayList list = new ArrayList() ;
			// Untitled names handed out during this loop, so two default cells in one column get
			// different names.
			ArrayList nameList = new ArrayList() ;
			// Running total of editor heights, later used to cap the form height.
			int altitude = 0 ;			
			for(int current = 0 ; current < sequenceList.Count ; ++ current )
			{
				IAlwgPattern pattern = sequenceList[current][column];

				string patternName = pattern.Name ;
				// The name check covers both the pattern list and nameList; for example, if rows 0
				// and 2 hold the default and no Untitled names exist yet, they become Untitled1
				// and Untitled2.
				if( patternName.Equals( sequenceList.DefaultPattern.Name ) )
				{
					int def = 1 ;
					while( true )
					{
						if( itAlwgPatternList.Proxy.IndexOf("Untitled" + def.ToString()) == -1 && 								
							!( nameList.Contains("Untitled" + def.ToString()) ) )
						{
							patternName = "Untitled" + def.ToString() ;
							nameList.Add( patternName ) ;
							break ;						
						}

						/// In Order To Avoid One Possilbe Case!!
						++ def ;
					}
				}

				WavePatternClass wp = new WavePatternClass(patternName, pattern.Shape as IAlwgTimeAndVoltagePivotList);
				// Passing false marks this as the multi-editor layout, matching isSingle for this
				// constructor.
				WavePatternEditors wpe= new WavePatternEditors( new PortAddress ( sequenceList[current].Channel.Name,0 ), wp,false);

				wavePatternList.addWavePattern(wp);
				list.Add(wp) ; /// For Time Scaler Management.
				// Docks the editor to the top of panel1 and wires selection, reference-pivot,
				// pivot-selection and add-enable events.
				initWavePatternEditors( wpe );			
				wp.pivotDeleteEnable += new WavePatternClass.PivotDeleteEnableHandler(pivotDeleteEnable);
				wp.pivotDeleteDisable += new WavePatternClass.PivotDeleteDisableHandler(pivotDeleteDisable);
				wp.pivotAddEnable += new WavePatternClass.PivotAddEnableHandler(pivotAddEnable);

				/// Setup The WavePatternEditor Information.
				wavePatternGuiArray.Add ( new WavePatternGuiCell(wpe , wp ,  new PortAddress(sequenceList[current].Channel.Name,0) ) );

				ScalerList.Add(wpe.Ge.GraphScale) ;				
				altitude = altitude + wpe.Height ;

			}

			/// Setup Time Scaler Instance For Management.
			timeScale = new TimeScaleManagement (list , ScalerList) ;

			// The reference pane receives the same list object that holds the cells.
			rfp = new SetRefPoint( wavePatternGuiArray ) ;
			// Selecting the first editor gives the menu and button handlers a target from the
			// start.
			if ( wavePatternGuiArray.Count > 0 )
			{
				((WavePatternGuiCell)wavePatternGuiArray[ 0 ]).Wpe.Selected = true ;
			}
			this.panel2.Controls.Add( rfp ) ;
			rfp.Dock = DockStyle.Left ;
			rfp.BringToFront() ;
			rfp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right ;
			rfp.referencePointChanged += new SetRefPoint.ReferencePointChangedHandler(referencePointChanged);
			rfp.initialize() ;
			// panel1 shrinks by the pane height plus one fixed frame border so the editors do not
			// sit under the reference pane.
			panel1.Height = panel1.Height - rfp.Height - SystemInformation.FixedFrameBorderSize.Height ;


			/// Record The WavePatternEditorForm Column Index Reaped From The GUI Interface.
			WpList = wavePatternList ;
			ColumnNo = column;			
					
			/// Resize the dialog's height
			this.MaximumSize = new Size(10240,panel1.Location.Y+altitude+rfp.Height +SystemInformation.MenuHeight + SystemInformation.CaptionHeight+15);

			/// Ctrl the Add and Delete Button status.
			pivotAddEnable( !( selectedWavePatternEditors().Wp.Pivots.Count >= WavePatternClass.MAXIMUM_PIVOTS_NUM ) ) ;			
		}

		/// <summary>
		/// Every editor added this way shares the form's selection, reference-pivot,
		/// pivot-selection and add-enable handlers. BringToFront changes the z-order, which decides
		/// how editors docked to the top are stacked.
		/// </summary>
		private void initWavePatternEditors(WavePatternEditors es)
		{		
			panel1.Controls.Add( es ) ;
			es.Dock = DockStyle.Top ;
			es.BringToFront() ;

			es.wavePatternEditorsSelected += new WavePatternEditors.WavePatternEditorsSelectedDelegate(wavePatternEditorsSelected);			
			es.referencePivotMoved += new WavePatternEditors.WavePatternGraphReferencePivotMovedDelegate(referencePivotMoved);
			es.Ge.pivotChangeSelection +=new WavePatternGraphEditor.PivotSelectedDelegate(pivotChangeSelection);
			es.Ge.pivotAddEnable += new WavePatternGraphEditor.PivotAddEnableDelegate(pivotAddEnable);
		}

		/// <summary>
		/// Puts every existing cell whose port address is missing from pas at the front of pas and
		/// wps, in its existing order; for example, cells [A,B,C] with pas [B,D] give pas
		/// [A,C,B,D]. Both caller lists are changed in place and kept parallel.
		/// </summary>
		private void merge(ArrayList wps , ArrayList pas )
		{
			/// Insert The Original Element In The Table.
			int index = 0 ;
			for(int i = 0 ; i < wavePatternGuiArray.Count ; ++ i)
			{
				PortAddress pa = ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Pa ;
				WavePatternClass wp = ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wp ;
				if ( !(pas.Contains( pa )) ) 
				{					
					pas.Insert( index , pa ) ;
					wps.Insert( index , wp ) ;
					++ index ;
				}
			}

		}

		/// <summary>
		/// Linear search using Equals on the wave objects; true once any cell holds wp.
		/// </summary>
		private bool exist(WavePatternClass wp)
		{			
			for(int i = 0 ; i < wavePatternGuiArray.Count ; ++ i)
			{
				if ( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wp.Equals(wp) ) return true ;
			}
			return false ;
		}

		/// <summary>
		/// Shows the cells whose wave appears in wps and hides all others, then creates, wires and
		/// appends an editor for every wave in wps that has no cell yet. wps and pas must be
		/// parallel, since pas[i] supplies the port address for a new wps[i].
		/// </summary>
		public void refreshWavePatternEditorForm( ArrayList wps , ArrayList pas )
		{
			/// Visible/Invisible
			/// But remenber Keeping origianl wave's index to 'displayCount'
			int displayCount = 0 ;
			for(int i = 0 ; i < wavePatternGuiArray.Count ; ++ i)
			{
				/// Locate the index , then set it to visable.
				if ( wps.Contains(((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wp) )
				{
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Display = true ;
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Visible = true ;
					++ displayCount ; 
				}
				else  /// Otherwise hide this wave.
				{
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Display = false ;
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Visible = false ;
				}
			}
					
			/// Collect the not displayed wave
			/// 
			for(int i = 0 ; i < wps.Count ; ++ i)
			{
				// Only waves absent from every cell get a new editor, so an existing wave never
				// gets a second one.
				if ( !exist( (WavePatternClass)wps[ i ] ) )
				{					
					WavePatternEditors wpes = new WavePatternEditors( (PortAddress)pas[ i ] , (WavePatternClass)wps[ i ] ,isSingle ) ; 
					initWavePatternEditors( wpes ) ;
					
					((WavePatternClass)wps[ i ]).pivotDeleteEnable += new WavePatternClass.PivotDeleteEnableHandler(pivotDeleteEnable);
					((WavePatternClass)wps[ i ]).pivotDeleteDisable += new WavePatternClass.PivotDeleteDisableHandler(pivotDeleteDisable);
					((WavePatternClass)wps[ i ]).pivotAddEnable += new WavePatternClass.PivotAddEnableHandler(pivotAddEnable);

					// New cells go to the end of the array, after the cells built by the
					// constructor.
					wavePatternGuiArray.Add( new WavePatternGuiCell( wpes , (WavePatternClass)wps[ i ] , (PortAddress)pas[ i ] ) ) ;

					// The new wave and its scale join the shared time scaling.
					timeScale.Add( (WavePatternClass)wps[ i ] , wpes.Ge.GraphScale ) ;
					
					++ displayCount ;				
				}								
			}

			/// Update the Reference Infor.
			rfp.InitializeBaseScaler();
			rfp.Refresh();
			AdjustRefPointPanel();

		}		
		
		public void rebuildWavePatternEditorForm( ArrayList wps , ArrayList pas )
		{
			// merge first copies every existing cell into wps and pas, so the refresh that follows
			// keeps all current editors visible and adds editors only for the new waves.
			merge(wps,pas) ;
			refreshWavePatternEditorForm(wps , pas) ;
		}

		/// <summary>
		/// For WavePatternEditorForm.SelectDisplayChannel() Method Call
		/// </summary>
		public void rebuildWavePatternEditorForm(ArrayList portArray)
		{
			// Number of cells shown after this call.
			int count = 0 ;
			// Total height of the shown editors, used for the maximum form height.
			int altitude = 0 ;
			
			for(int i=0; i<wavePatternGuiArray.Count; i++)
			{
				//Locate the index , then set it to visable.
				if( portArray.Contains( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Pa ) )
				{
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Display = true ;
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Visible = true ;
					// Port addresses are matched with Contains, so the list from the channel
					// dialog must hold objects equal to the stored addresses.
					++ count ; 
					altitude = altitude + ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Height;
				}
				else  // Otherwise hide this wave.
				{
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Display = false ;
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Visible = false ;
				}
			}

			/// Choice The First One!!
			for ( int i = 0 ; i < wavePatternGuiArray.Count ; ++ i )
			{
				// The first visible cell in array order is selected; if nothing is visible, no
				// editor is newly selected here.
				if ( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Display)
				{
					((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Selected = true ;
					break ;
				}
			}
			
			/// Resize the dialog's height
			this.MaximumSize = new Size(10240,panel1.Location.Y + altitude + rfp.Height + SystemInformation.MenuHeight + SystemInformation.CaptionHeight + 15);
			
			/// Update the Reference Infor.
			rfp.InitializeBaseScaler();
			// Refreshes the reference pane and refits it once visibility has changed.
			rfp.Refresh();
			AdjustRefPointPanel();	
		
			/// Fixed Panel2 Initialization Problem!!
			wpList.clearUndoRedo();
			
		}

		/// <summary>
		/// Returns the first editor marked Selected, or null if none is; the command handlers below
		/// use the result directly.
		/// </summary>
		private WavePatternEditors selectedWavePatternEditors()
		{
			for(int i=0 ; i<wavePatternGuiArray.Count ; ++ i)
			{
				WavePatternEditors wpes = ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe;
				if (wpes.Selected)
				{
					return wpes ;
				}
			}
			return null ;
		}

		/// <summary>
		/// Builds the controls, then adds the menus to components so Dispose releases them; the
		/// delete controls start off because no pivot is selected yet.
		/// </summary>
		private void initialize()
		{
			InitializeComponent();

			// Show the menus and the contextMenu
			if (components == null)
				components = new Container();

			components.Add(this.mainMenu1);
			components.Add(this.wavePatternEditorContextMenu);

			// Add the patch code for the new functional components
			components.Add(this.contextMenu_ClipboardCopy);
			components.Add(this.contextMenu_ClipboardPaste);			
			// Close patch code				

			// Setup the inital status for the Pivot interoerator buttons.
			pivotDeleteButtonEnabled(false);
			contextDeletePivot.Enabled = false;
			
		}

		/// <summary>
		/// Operator that return the selected WavePatternClass data.
		/// </summary>
		private WavePatternClass getSelectedWavePatternData()
		{
			// Scans the cells in order and returns the first selected wave; with none selected it
			// throws ExceptionNotExistedSelectedWavePattern, which the catch passes on.
			try
			{
				for(int i=0; i<wavePatternGuiArray.Count; i++)
				{
					if( ( (WavePatternGuiCell)wavePatternGuiArray[ i ] ).Wpe.Selected  ) 
						return ( (WavePatternGuiCell)wavePatternGuiArray[ i ] ).Wp;
				}
				throw new ExceptionNotExistedSelectedWavePattern("Not Exist Selected WavePattern in WavePatternEditorForm.");
			}
			catch(ExceptionNotExistedSelectedWavePattern e)
			{
				throw e;
			}
		}

		#endregion

		#region Inherited operations

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases the components, lets the base form dispose, and then detaches the form's
			// handlers from the list, each wave and each editor.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

			// Removing a newly built delegate works because delegate removal compares the target
			// and method, not the instance.
			wpList.undoDisable -= new WavePatternListClass.WavePatternUndoDisableHandler(this.undoDisable);
			wpList.undoEnable -= new WavePatternListClass.WavePatternUndoEnableHandler(this.undoEnable);

			wpList.redoDisable -= new WavePatternListClass.WavePatternRedoDisableHandler(redoDisable);
			wpList.redoEnable -= new WavePatternListClass.WavePatternRedoEnableHandler(redoEnable);

			// Runs over every cell, including cells appended by refreshWavePatternEditorForm.
			for(int i=0; i< wavePatternGuiArray.Count; i++)
			{
				this[ i ].Wp.pivotDeleteEnable -= new WavePatternClass.PivotDeleteEnableHandler(pivotDeleteEnable);
				this[ i ].Wp.pivotDeleteDisable -= new WavePatternClass.PivotDeleteDisableHandler(pivotDeleteDisable);
				this[ i ].Wpe.wavePatternEditorsSelected -= new WavePatternEditors.WavePatternEditorsSelectedDelegate(wavePatternEditorsSelected);			
				this[ i ].Wp.pivotAddEnable -= new WavePatternClass.PivotAddEnableHandler(pivotAddEnable);
			}
		}

		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			resources = new System.Resources.ResourceManager(typeof(WavePatternEditorForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuUndo = new System.Windows.Forms.MenuItem();
			this.menuRedo = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuAddPivot = new System.Windows.Forms.MenuItem();
			this.menuDeletePivot = new System.Windows.Forms.MenuItem();
			this.menuSameAsLeft = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem_ClipboardCopy = new System.Windows.Forms.MenuItem();
			this.menuItem_ClipboardPaste = new System.Windows.Forms.MenuItem();
			this.menuDisplay = new System.Windows.Forms.MenuItem();
			this.menuSetDisplayChannel = new System.Windows.Forms.MenuItem();
			this.wavePatternEditorBanner = new System.Windows.Forms.Button();
			this.wavePatternEditorContextMenu = new System.Windows.Forms.ContextMenu();
			this.contextCancel = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.contextSave = new System.Windows.Forms.MenuItem();
			this.contextSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.contextEdit = new System.Windows.Forms.MenuItem();
			this.contextUndo = new System.Windows.Forms.MenuItem();
			this.contextRedo = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.contextAddPivot = new System.Windows.Forms.MenuItem();
			this.contextDeletePivot = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.contextMenu_ClipboardCopy = new System.Windows.Forms.MenuItem();
			this.contextMenu_ClipboardPaste = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.contextDisplay = new System.Windows.Forms.MenuItem();
			this.contextDisplayChannel = new System.Windows.Forms.MenuItem();
			this.wavePatternEditorPane = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBarPane = new System.Windows.Forms.Panel();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonRedo = new System.Windows.Forms.Button();
			this.buttonUndo = new System.Windows.Forms.Button();
			this.sequenceLabel = new System.Windows.Forms.Label();
			this.wavePatternEditorToolbar = new System.Windows.Forms.ToolBar();
			this.wavePatternEditorPane.SuspendLayout();
			this.toolBarPane.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuEdit,
																					  this.menuDisplay});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuSave,
																					 this.menuSaveAs,
																					 this.menuItem10,
																					 this.menuExit});
			this.menuFile.Text = "File(&F)";
			// 
			// menuSave
			// 
			this.menuSave.Index = 0;
			this.menuSave.Text = "Save(&S)";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// menuSaveAs
			// 
			this.menuSaveAs.Index = 1;
			this.menuSaveAs.Text = "Save As...(&A)";
			this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 2;
			this.menuItem10.Text = "-";
			// 
			// menuExit
			// 
			this.menuExit.Index = 3;
			this.menuExit.Text = "Close(&C)";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuUndo,
																					 this.menuRedo,
																					 this.menuItem6,
																					 this.menuAddPivot,
																					 this.menuDeletePivot,
																					 this.menuSameAsLeft,
																					 this.menuItem3,
																					 this.menuItem_ClipboardCopy,
																					 this.menuItem_ClipboardPaste});
			this.menuEdit.Text = "Edit(&E)";
			this.menuEdit.Popup += new System.EventHandler(this.menuEdit_Popup);
			// 
			// menuUndo
			// 
			this.menuUndo.Enabled = false;
			this.menuUndo.Index = 0;
			this.menuUndo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.menuUndo.Text = "Undo(&U)";
			this.menuUndo.Click += new System.EventHandler(this.menuUndo_Click);
			// 
			// menuRedo
			// 
			this.menuRedo.Enabled = false;
			this.menuRedo.Index = 1;
			this.menuRedo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.menuRedo.Text = "Redo(&R)";
			this.menuRedo.Click += new System.EventHandler(this.menuRedo_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			this.menuItem6.Text = "-";
			// 
			// menuAddPivot
			// 
			this.menuAddPivot.Index = 3;
			this.menuAddPivot.Text = "Add a New Point(&A)";
			this.menuAddPivot.Click += new System.EventHandler(this.menuAddPivot_Click);
			// 
			// menuDeletePivot
			// 
			this.menuDeletePivot.Enabled = false;
			this.menuDeletePivot.Index = 4;
			this.menuDeletePivot.Text = "Delete a Point(&D)";
			this.menuDeletePivot.Click += new System.EventHandler(this.menuDeletePivot_Click);
			// 
			// menuSameAsLeft
			// 
			this.menuSameAsLeft.Index = 5;
			this.menuSameAsLeft.Text = "Same Level As Left Point(&L)";
			this.menuSameAsLeft.Click += new System.EventHandler(this.menuSameAsLeft_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 6;
			this.menuItem3.Text = "-";
			// 
			// menuItem_ClipboardCopy
			// 
			this.menuItem_ClipboardCopy.Index = 7;
			this.menuItem_ClipboardCopy.Text = "Copy Pattern to Clipboard";
			this.menuItem_ClipboardCopy.Click += new System.EventHandler(this.menuItem_ClipboardCopy_Click);
			// 
			// menuItem_ClipboardPaste
			// 
			this.menuItem_ClipboardPaste.Index = 8;
			this.menuItem_ClipboardPaste.Text = "Paste Pattern from Clipboard";
			this.menuItem_ClipboardPaste.Click += new System.EventHandler(this.menuItem_ClipboardPaste_Click);
			// 
			// menuDisplay
			// 
			this.menuDisplay.Index = 2;
			this.menuDisplay.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuSetDisplayChannel});
			this.menuDisplay.Text = "Display(&D)";
			// 
			// menuSetDisplayChannel
			// 
			this.menuSetDisplayChannel.Index = 0;
			this.menuSetDisplayChannel.Text = "Channel(&C)";
			this.menuSetDisplayChannel.Click += new System.EventHandler(this.menuSetDisplayChannel_Click);
			// 
			// wavePatternEditorBanner
			// 
			this.wavePatternEditorBanner.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(183)), ((System.Byte)(181)), ((System.Byte)(177)));
			this.wavePatternEditorBanner.ContextMenu = this.wavePatternEditorContextMenu;
			this.wavePatternEditorBanner.Dock = System.Windows.Forms.DockStyle.Top;
			this.wavePatternEditorBanner.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.wavePatternEditorBanner.Location = new System.Drawing.Point(0, 0);
			this.wavePatternEditorBanner.Name = "wavePatternEditorBanner";
			this.wavePatternEditorBanner.Size = new System.Drawing.Size(820, 25);
			this.wavePatternEditorBanner.TabIndex = 0;
			this.wavePatternEditorBanner.Text = "Pattern Editor";
			this.wavePatternEditorBanner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.wavePatternEditorBanner.Click += new System.EventHandler(this.wavePatternEditorBanner_Click);
			// 
			// wavePatternEditorContextMenu
			// 
			this.wavePatternEditorContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										  this.contextCancel,
																										  this.menuItem2,
																										  this.contextSave,
																										  this.contextSaveAs,
																										  this.menuItem7,
																										  this.contextEdit,
																										  this.menuItem9,
																										  this.contextDisplay});
			this.wavePatternEditorContextMenu.Popup += new System.EventHandler(this.wavePatternEditorContextMenu_Popup);
			// 
			// contextCancel
			// 
			this.contextCancel.Index = 0;
			this.contextCancel.Text = "Cancel(&C)";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// contextSave
			// 
			this.contextSave.Index = 2;
			this.contextSave.Text = "Save(&S)";
			this.contextSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// contextSaveAs
			// 
			this.contextSaveAs.Index = 3;
			this.contextSaveAs.Text = "Save As...(&A)";
			this.contextSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "-";
			// 
			// contextEdit
			// 
			this.contextEdit.Index = 5;
			this.contextEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.contextUndo,
																						this.contextRedo,
																						this.menuItem4,
																						this.contextAddPivot,
																						this.contextDeletePivot,
																						this.menuItem8,
																						this.menuItem1,
																						this.contextMenu_ClipboardCopy,
																						this.contextMenu_ClipboardPaste});
			this.contextEdit.Text = "Edit(&E)";
			this.contextEdit.Popup += new System.EventHandler(this.contextEdit_Popup);
			// 
			// contextUndo
			// 
			this.contextUndo.Enabled = false;
			this.contextUndo.Index = 0;
			this.contextUndo.Text = "Undo";
			this.contextUndo.Click += new System.EventHandler(this.contextUndo_Click);
			// 
			// contextRedo
			// 
			this.contextRedo.Enabled = false;
			this.contextRedo.Index = 1;
			this.contextRedo.Text = "Redo";
			this.contextRedo.Click += new System.EventHandler(this.contextRedo_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// contextAddPivot
			// 
			this.contextAddPivot.Index = 3;
			this.contextAddPivot.Text = "Add a New Point(&A)";
			this.contextAddPivot.Click += new System.EventHandler(this.menuAddPivot_Click);
			// 
			// contextDeletePivot
			// 
			this.contextDeletePivot.Enabled = false;
			this.contextDeletePivot.Index = 4;
			this.contextDeletePivot.Text = "Delete a Point(&D)";
			this.contextDeletePivot.Click += new System.EventHandler(this.menuDeletePivot_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 5;
			this.menuItem8.Text = "Same Level As Left Point(&L)";
			this.menuItem8.Click += new System.EventHandler(this.menuSameAsLeft_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 6;
			this.menuItem1.Text = "-";
			// 
			// contextMenu_ClipboardCopy
			// 
			this.contextMenu_ClipboardCopy.Index = 7;
			this.contextMenu_ClipboardCopy.Text = "Copy Pattern to Clipboard";
			this.contextMenu_ClipboardCopy.Click += new System.EventHandler(this.contextMenu_ClipboardCopy_Click);
			// 
			// contextMenu_ClipboardPaste
			// 
			this.contextMenu_ClipboardPaste.Index = 8;
			this.contextMenu_ClipboardPaste.Text = "Paste Pattern from Clipboard";
			this.contextMenu_ClipboardPaste.Click += new System.EventHandler(this.contextMenu_ClipboardPaste_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 6;
			this.menuItem9.Text = "-";
			// 
			// contextDisplay
			// 
			this.contextDisplay.Index = 7;
			this.contextDisplay.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.contextDisplayChannel});
			this.contextDisplay.Text = "Display(&D)";
			// 
			// contextDisplayChannel
			// 
			this.contextDisplayChannel.Index = 0;
			this.contextDisplayChannel.Text = "Channel(&C)";
			this.contextDisplayChannel.Click += new System.EventHandler(this.menuSetDisplayChannel_Click);
			// 
			// wavePatternEditorPane
			// 
			this.wavePatternEditorPane.Anchor = ((AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.wavePatternEditorPane.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.wavePatternEditorPane.ContextMenu = this.wavePatternEditorContextMenu;
			this.wavePatternEditorPane.Controls.Add(this.panel2);
			this.wavePatternEditorPane.Controls.Add(this.panel1);
			this.wavePatternEditorPane.Controls.Add(this.toolBarPane);
			this.wavePatternEditorPane.Controls.Add(this.wavePatternEditorBanner);
			this.wavePatternEditorPane.Location = new System.Drawing.Point(0, 0);
			this.wavePatternEditorPane.Name = "wavePatternEditorPane";
			this.wavePatternEditorPane.Size = new System.Drawing.Size(824, 577);
			this.wavePatternEditorPane.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Location = new System.Drawing.Point(0, 505);
			this.panel2.Name = "referencePointSettingPane";
			this.panel2.Size = new System.Drawing.Size(820, 68);
			this.panel2.TabIndex = 11;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.AutoScroll = true;
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Location = new System.Drawing.Point(0, 64);
			this.panel1.Name = "scrollPane";
			this.panel1.Size = new System.Drawing.Size(820, 509);
			this.panel1.TabIndex = 10;
			// 
			// toolBarPane
			// 
			this.toolBarPane.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.toolBarPane.Controls.Add(this.buttonAdd);
			this.toolBarPane.Controls.Add(this.buttonDelete);
			this.toolBarPane.Controls.Add(this.buttonRedo);
			this.toolBarPane.Controls.Add(this.buttonUndo);
			this.toolBarPane.Controls.Add(this.sequenceLabel);
			this.toolBarPane.Controls.Add(this.wavePatternEditorToolbar);
			this.toolBarPane.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBarPane.Location = new System.Drawing.Point(0, 25);
			this.toolBarPane.Name = "toolBarPane";
			this.toolBarPane.Size = new System.Drawing.Size(820, 39);
			this.toolBarPane.TabIndex = 1;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonAdd.Location = new System.Drawing.Point(111, 7);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(112, 21);
			this.buttonAdd.TabIndex = 7;
			this.buttonAdd.Text = "Add a New Point";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonDelete.Location = new System.Drawing.Point(231, 7);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(96, 21);
			this.buttonDelete.TabIndex = 6;
			this.buttonDelete.Text = "Delete a Point";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonRedo
			// 
			this.buttonRedo.Enabled = false;
			this.buttonRedo.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonRedo.Location = new System.Drawing.Point(60, 7);
			this.buttonRedo.Name = "buttonRedo";
			this.buttonRedo.Size = new System.Drawing.Size(43, 21);
			this.buttonRedo.TabIndex = 5;
			this.buttonRedo.Text = "Redo";
			this.buttonRedo.Click += new System.EventHandler(this.buttonRedo_Click);
			// 
			// buttonUndo
			// 
			this.buttonUndo.Enabled = false;
			this.buttonUndo.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonUndo.Location = new System.Drawing.Point(8, 7);
			this.buttonUndo.Name = "buttonUndo";
			this.buttonUndo.Size = new System.Drawing.Size(44, 21);
			this.buttonUndo.TabIndex = 4;
			this.buttonUndo.Text = "Undo";
			this.buttonUndo.Click += new System.EventHandler(this.buttonUndo_Click);
			// 
			// sequenceLabel
			// 
			this.sequenceLabel.Anchor = ((AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.sequenceLabel.BackColor = System.Drawing.SystemColors.Control;
			this.sequenceLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sequenceLabel.Location = new System.Drawing.Point(680, 0);
			this.sequenceLabel.Name = "sequenceNoLabel";
			this.sequenceLabel.Size = new System.Drawing.Size(136, 43);
			this.sequenceLabel.TabIndex = 3;
			this.sequenceLabel.Text = "Column No.";
			this.sequenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.sequenceLabel.Visible = false;
			// 
			// wavePatternEditorToolbar
			// 
			this.wavePatternEditorToolbar.AutoSize = false;
			this.wavePatternEditorToolbar.Divider = false;
			this.wavePatternEditorToolbar.Dock = System.Windows.Forms.DockStyle.Left;
			this.wavePatternEditorToolbar.DropDownArrows = true;
			this.wavePatternEditorToolbar.Location = new System.Drawing.Point(0, 0);
			this.wavePatternEditorToolbar.Name = "patternEditorToolbar";
			this.wavePatternEditorToolbar.ShowToolTips = true;
			this.wavePatternEditorToolbar.Size = new System.Drawing.Size(448, 35);
			this.wavePatternEditorToolbar.TabIndex = 2;
			this.wavePatternEditorToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.patternEditorToolbar_ButtonClick);
			// 
			// WavePatternEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(824, 577);
			this.Controls.Add(this.wavePatternEditorPane);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(620, 400);
			this.Name = "WavePatternEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Pattern Editor";
			this.TopMost = true;
			this.Resize += new System.EventHandler(this.WavePatternEditorForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.WavePatternEditorForm_Closing);
			this.Closed += new System.EventHandler(this.WavePatternEditorForm_Closed);
			this.wavePatternEditorPane.ResumeLayout(false);
			this.toolBarPane.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private Predicates
		
		/// <summary>
		/// Respond the user press the Toolbar button.
		/// </summary>
		private void patternEditorToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Editor that receives the clear, add and delete commands below.
			WavePatternEditors wpes = selectedWavePatternEditors() ;			
			// The clicked button's position in the toolbar's button collection picks the action; a
			// button that is not found gives -1 and falls to the default case.
			switch (wavePatternEditorToolbar.Buttons.IndexOf(e.Button) )
			{
				case 0:
					// Clearing is followed by dropping the undo and redo history, so the cleared
					// pattern becomes the new starting state.
					wpes.clear();
					this.wpList.clearUndoRedo();
					break;

				case 2:
					this.wpList.undo();
					break;

				case 3:
					this.wpList.redo();
					break;

				// Adds and deletes go through the selected editor's graph editor, which raises the
				// events that update the buttons.
				case 5:
					wpes.Ge.addPivot();
					break;

				case 6:
					wpes.Ge.deletePivot();
					break;

				case 8:
					setTimeScale();
					break;

				default:
					return ;
			}

		}
		
		/// <summary>
		/// Show Time Scaler's dialog.
		/// </summary>
		private void setTimeScale()
		{
		}
		
		/// <summary>
		/// Respond the event generated by dispose.
		/// </summary>
		private void WavePatternEditorForm_Closed(object sender, System.EventArgs e)		
		{
			// Disposes first and then notifies subscribers, passing the disposed form.
			this.Dispose();

			if(_formClosed != null)
			{
				_formClosed(this);
			}
		}

		/// <summary>
		/// Moving focus to the toolbar first lets any pending text entry validate. Yes saves and
		/// then closes, No closes without saving, and Cancel keeps the form open.
		/// </summary>
		private void WavePatternEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			/// Added For Focus Purpose
			this.wavePatternEditorToolbar.Focus();
			DialogResult ret = MessageBox.Show(resources.GetString("SavePattern.NlsMessage"), "Save Pattern", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (ret == DialogResult.Yes)
			{
				this.saveButton_Click() ;				
			}
			else if (ret == DialogResult.Cancel)
			{
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Operator that able to respond the event published by the Save button in menuItem 'File" on the wavePatternEditorForm.
		/// When this button pressed, the information,contained the wavePattern position and shape both, maybe will be write  into 
		/// itAlwgData;
		/// </summary>
		private void saveButton_Click()
		{
			/// Record the situation that some patterns which have ever been referred have modified its content.
			bool isSequenceRefresh = false;

			// Set after an invalid or duplicate rename so the retry on the same cell skips the
			// rename question.
			bool isTryAgain = false;

			/// Record the referring pattern In Order To Avoid We Change The "Original Referred Pattern" Without Confirmation.
			/// When user not savae current WavePatternEditors 's pattern when WavePatternEditorForm close.
			ArrayList referringList = new ArrayList() ;

			/// Record the referred pattern
			ArrayList savedList = new ArrayList() ;

			/// Build the saveList for the judgement the wavePattern has been referred.
			if( this.columnNo!= -1)
			{				
				// Counts names in the current column that are not the default. A name seen a
				// second or later time is added to referringList, so rows A, B, A give savedList
				// [A, B] and referringList [A].
				IAlwgPatternSequenceList sequenceList = itAlwgData.Proxy.PatternSequenceList ;				
				for(int i = 0 ; i < sequenceList.Count ; ++ i )
				{
					if( !sequenceList[ i ][columnNo].Name.Equals( sequenceList.DefaultPattern.Name ) )
					{
						if( savedList.Contains( sequenceList[ i ][columnNo].Name ) )
						{
							referringList.Add( sequenceList[ i ][columnNo].Name ) ;
						}
						else
						{							
							savedList.Add( sequenceList[ i ][columnNo].Name );
						}
					}
				}
			}

			/// Enumarate the patterns.
			for( int index = 0 ; index < wavePatternGuiArray.Count ; ++ index )
			{
				// Channel name used in the titles of the naming dialogs.
				string channel = ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wpe.Ch ;
				string patternName = ((WavePatternGuiCell)wavePatternGuiArray[index ]).Wp.Name ;
				
				/// To Cancel The Focus In Order To Active The Pivot Validated Before
				if ( (index + 1) < wavePatternGuiArray.Count )
				{
					((WavePatternGuiCell)wavePatternGuiArray[ index + 1 ]).Wpe.Focus() ;
				}
				else
				{
					((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wpe.Focus() ;
				}

				// A name missing from the pattern list means a new pattern, for example an
				// Untitled name, so the user must give it a name. An invalid or existing name
				// decrements index so the same cell is visited again; Cancel leaves the pattern
				// unsaved and moves on.
				if( itAlwgPatternList.Proxy.IndexOf( patternName ) == -1 )
				{					
					isSequenceRefresh = true;
					
					using( PatternNameEditDialog itPatternNameDlg = new PatternNameEditDialog() )
					{
						itPatternNameDlg.Text = "New Pattern - " + channel ;
						itPatternNameDlg.PatternName = patternName ;

						if( itPatternNameDlg.ShowDialog() == DialogResult.OK )
						{
							if (!(itPatternUI.IsValidPatternName(itPatternNameDlg.PatternName)))
							{								
								MessageBox.Show(resources.GetString("PatternNameInvalid"), resources.GetString("PatternNameError"), 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								-- index ;
							}
							else if(itAlwgPatternList.Proxy.IndexOf( itPatternNameDlg.PatternName ) != -1)
							{
								MessageBox.Show( resources.GetString("PatternNameExists"), resources.GetString("PatternNameError"),
									MessageBoxButtons.OK, MessageBoxIcon.Warning ) ;
								-- index ;
							}
							else
							{
								((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wpe.Te.setCaption(itPatternNameDlg.PatternName) ;
								((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Name = itPatternNameDlg.PatternName ;

								/// No existed this pattern , then add it to the itAlwgPatternList
								IAlwgPattern pt = itAlwgPatternList.Proxy.CreatePattern( itPatternNameDlg.PatternName ) ;
								// The new pattern is added to the list and put into the sequence
								// before its shape is filled.
								itAlwgPatternList.Proxy.Add(pt) ;

								// With rowNo at -1 the array index stands for the sequence row;
								// otherwise only the form's single row is replaced.
								if ( rowNo == -1 )
								{
									itAlwgData.Proxy.PatternSequenceList[ index ][ columnNo ] = pt ;
								}
								else
								{
									itAlwgData.Proxy.PatternSequenceList[ rowNo ][ columnNo ] = pt ;
								}

								// Signals the list change and then copies every pivot's time,
								// level and enabled flag into the new shape.
								itAlwgPatternList.AssertListChange() ;

								PivotListClass pl = ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Pivots;
								for(int i = 0 ;i < pl.Count ; ++ i )
								{
									((IAlwgTimeAndVoltagePivotList)pt.Shape).Add( pl[ i ].Time.Value , pl[ i ].Level.Value , pl[ i ].Enabled ) ;
								}

								// Redraws the pattern image under the new name.
								itPatternUI.RefreshImage(pt.Name);
							}
						}
						else
						{
							MessageBox.Show(string.Format(resources.GetString("UntitledPatternNotSaved"), patternName), itPatternNameDlg.Text);
						}
					}
				}
				else if( referringList.Contains( patternName ) )
				{
					if( isTryAgain || 
						(MessageBox.Show(string.Format(resources.GetString("PatternReferringAndConfirmRenaming"),patternName) , "Rename Pattern - " + channel , MessageBoxButtons.YesNo , MessageBoxIcon.Question) == DialogResult.Yes))
					{
						/// For Auto Refresh The IAlwgDataProxy!!
						isSequenceRefresh = true;
						// Cleared here and set again only if the new name is rejected.
						isTryAgain = false ;


						/// Edit a new name for this wavePattern since the original name has been referred by some sequence cell.
						using( PatternNameEditDialog itPatternNameDlg = new PatternNameEditDialog() )
						{
							itPatternNameDlg.Text = "Rename Pattern - " + channel ;
							itPatternNameDlg.PatternName = patternName ;

							if( itPatternNameDlg.ShowDialog() == DialogResult.OK )
							{
								if (!(itPatternUI.IsValidPatternName(itPatternNameDlg.PatternName)))
								{								
									MessageBox.Show(resources.GetString("PatternNameInvalid"), resources.GetString("PatternNameError"), 
										MessageBoxButtons.OK, MessageBoxIcon.Warning);
									-- index ;
									isTryAgain = true ;
								}
								else if(itAlwgPatternList.Proxy.IndexOf( itPatternNameDlg.PatternName ) != -1)
								{
									MessageBox.Show( resources.GetString("PatternNameExists"), resources.GetString("PatternNameError"),
										MessageBoxButtons.OK, MessageBoxIcon.Warning ) ;
									-- index ;
									isTryAgain = true ;
								}
								else /// else codes start
								{
									((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wpe.Te.setCaption(itPatternNameDlg.PatternName) ;
									((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Name = itPatternNameDlg.PatternName ;								

									IAlwgPattern pt = itAlwgPatternList.Proxy.CreatePattern( itPatternNameDlg.PatternName ) ;
									itAlwgPatternList.Proxy.Add(pt) ;

									if ( rowNo == -1 )
									{
										itAlwgData.Proxy.PatternSequenceList[ index ][ columnNo ] = pt ;
									}
									else
									{
										itAlwgData.Proxy.PatternSequenceList[ rowNo ][ columnNo ] = pt ;
									}

									itAlwgPatternList.AssertListChange() ;

									PivotListClass pl = ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Pivots;
									for(int i = 0 ;i < pl.Count ; ++ i )
									{
										((IAlwgTimeAndVoltagePivotList)pt.Shape).Add( pl[ i ].Time.Value , pl[ i ].Level.Value , pl[ i ].Enabled ) ;
									}

									itPatternUI.RefreshImage(pt.Name);

									/// Remenber to remove the original name
									referringList.RemoveAt(referringList.IndexOf(patternName));
								} /// else codes end
							}
							else
							{
								MessageBox.Show(string.Format(resources.GetString("PatternNotSaved"), patternName), itPatternNameDlg.Text);
							}
						}
  
					}
					// DO NOT rename.
					else
					{
						// No keeps the shared name and overwrites the stored shape in place, so
						// every row that uses this pattern gets the edited pivots.
						IAlwgPattern pt = itAlwgPatternList.Proxy[ ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Name ] ;
						((IAlwgTimeAndVoltagePivotList)pt.Shape).Clear() ;

						PivotListClass pl = ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Pivots ;
						for(int i = 0 ;i < pl.Count ; ++ i )
						{
							((IAlwgTimeAndVoltagePivotList)pt.Shape).Add( pl[ i ].Time.Value , pl[ i ].Level.Value , pl[ i ].Enabled ) ;
						}

						itPatternUI.RefreshImage(pt.Name);
					}
				}
				else
				{
					// An existing pattern with no sharing is overwritten in place: its shape is
					// cleared and then refilled from the editor's pivots.
					IAlwgPattern pt = itAlwgPatternList.Proxy[ ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Name ] ;
					((IAlwgTimeAndVoltagePivotList)pt.Shape).Clear() ;

					PivotListClass pl = ((WavePatternGuiCell)wavePatternGuiArray[ index ]).Wp.Pivots ;
					for(int i = 0 ;i < pl.Count ; ++ i )
					{
						((IAlwgTimeAndVoltagePivotList)pt.Shape).Add( pl[ i ].Time.Value , pl[ i ].Level.Value , pl[ i ].Enabled ) ;
					}

					itPatternUI.RefreshImage(pt.Name);
				}

			}
			
			// The sequence column is redrawn only when a pattern was named, renamed or created
			// during this save.
			if( isSequenceRefresh )
				itSequenceUI.Refresh(columnNo);
			
		}
		
		/// Recall the wavePatternEditorForm with original information.
		private void recallButton_Click()
		{			
			
		}
		
		/// <summary>
		/// Respond the Banner mouse click event.
		/// </summary>
		private void wavePatternEditorBanner_Click(object sender, System.EventArgs e)
		{
			// Opens the context menu at the banner's top-left corner.
			wavePatternEditorContextMenu.Show(this.wavePatternEditorBanner , new Point(0,0) );
		}

		/// <summary>
		/// Keeps at most one editor selected: all others are deselected, and then the delete and
		/// add controls follow the chosen editor.
		/// </summary>
		private void wavePatternEditorsSelected( WavePatternEditors mySelf )
		{
			/// Do Framework!
			for(int i = 0 ; i < wavePatternGuiArray.Count ; ++ i)
			{
				WavePatternEditors wpes = ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe;
				if ( wpes != mySelf)
				{
					if ( wpes.Selected ) 
						wpes.Selected = false ;									
				}
			}

			/// 记得!!!!被选取的宣告在此!!!!			
			for(int i=0 ; i< wavePatternGuiArray.Count ; ++ i)
			{
				// Delete is enabled only with more than 2 pivots and a selected pivot that is
				// neither the first nor the last; with 4 pivots, index 1 enables it and index 3
				// disables it. The add state comes from the wave's enableAdd for the selected
				// pivot.
				if( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Equals(mySelf) )
				{
					/// Act the pivot delete Button if the selected WavePatternEditors have more than 2 pivots!
					if ( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wp.Count > 2 && 
						((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Ge.SelectedPivotIndex != 0 &&
						((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Ge.SelectedPivotIndex != ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wp.Count-1 )
					{
					 	pivotDeleteEnable();
					}
					else
					{
						pivotDeleteDisable();
					}

					pivotAddEnable( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wp.enableAdd(((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Ge.SelectedPivotIndex) )  ;					
				}
			}

		}

		/// <summary>
		/// Clears the selected editor and drops the history so the cleared state cannot be undone.
		/// </summary>
		private void menuNewWavePattern_Click(object sender, System.EventArgs e)
		{
			selectedWavePatternEditors().clear() ;
			this.wpList.clearUndoRedo();
		}

		/// <summary>
		/// Shared by the File menu and the context menu; moving focus to the toolbar first lets a
		/// pending edit validate before saving.
		/// </summary>
		private void menuSave_Click(object sender, System.EventArgs e)
		{
			// 把焦点先离开Graph Editor 的TextBox
			this.wavePatternEditorToolbar.Focus();
			this.saveButton_Click() ;			
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			// Close raises the Closing prompt, which can still save or cancel.
			this.Close() ;
		}

		private void menuUndo_Click(object sender, System.EventArgs e)
		{
			// Undo and redo act on the shared list, which raises the events that switch the undo
			// and redo controls.
			this.wpList.undo();
		}

		private void menuRedo_Click(object sender, System.EventArgs e)
		{
			this.wpList.redo();
		}

		/// <summary>
		/// Also handles the context menu's add item.
		/// </summary>
		private void menuAddPivot_Click(object sender, System.EventArgs e)
		{
			selectedWavePatternEditors().Ge.addPivot() ;
		}

		private void menuDeletePivot_Click(object sender, System.EventArgs e)
		{
			selectedWavePatternEditors().Ge.deletePivot() ;
		}

		/// <summary>
		/// Also handles the context menu's same-level item (menuItem8).
		/// </summary>
		private void menuSameAsLeft_Click(object sender, System.EventArgs e)
		{
			selectedWavePatternEditors().Ge.sameAsLeftPivot();
		}

		private void menuSetTimeScale_Click(object sender, System.EventArgs e)
		{
			setTimeScale();
		}

		/// <summary>
		/// Define the process once SetDisplayChannel toolbar button pressed.
		/// </summary>
		private void menuSetDisplayChannel_Click(object sender, System.EventArgs e)
		{				
			// Collects every stored port address plus the displayed ones as the dialog's choices
			// and preselection; OK rebuilds the view from the channels chosen.
			ArrayList itArrayListPort = new ArrayList();
			ArrayList itArrayListPortShow = new ArrayList();

			for(int i=0; i<wavePatternGuiArray.Count; i++)
			{
				itArrayListPort.Add( this[ i ].Pa ) ;
				if ( this[ i ].Display ) itArrayListPortShow.Add( this[ i ].Pa );
			}

			SetDisplayChannels itSDC = SetDisplayChannels.Instance(itArrayListPortShow, itArrayListPort) ;
			if(itSDC.ShowDialog()==DialogResult.OK)
			{
				rebuildWavePatternEditorForm(itSDC.SelectedChannelList) ;
			}			
		}

		/// <summary>
		/// Enable /Disable the Add pivot button. 
		/// </summary>
		private void pivotAddButtonEnabled(bool enable)
		{
			// The add button only; pivotAddEnable also switches the matching menu items.
			buttonAdd.Enabled = enable;
		}

		/// <summary>
		/// Enable /Disable the Delete pivot button. 
		/// </summary>
		private void pivotDeleteButtonEnabled(bool enable)
		{
			buttonDelete.Enabled = enable;
		}

		/// <summary>
		/// Enable /Disable the Redo button. 
		/// </summary>
		private void redoButtonEnabled(bool enable)
		{
			buttonRedo.Enabled = enable;
		}

		/// <summary>
		/// Enable /Disable the Undo button. 
		/// </summary>
		private void undoButtonEnabled(bool enable)
		{
			buttonUndo.Enabled = enable;
		}

		/// <summary>
		/// Keeps the toolbar button, context item and Edit menu item for delete in step.
		/// </summary>
		private void pivotDeleteEnable()
		{	
			pivotDeleteButtonEnabled(true);
			contextDeletePivot.Enabled = true;
			menuDeletePivot.Enabled = true ;
		}

		private void pivotDeleteDisable()
		{
			pivotDeleteButtonEnabled(false);	
			contextDeletePivot.Enabled = false;
			menuDeletePivot.Enabled = false;
		}

		/// <summary>
		/// A request to enable is ignored while the selected editor has pivot 0 selected, and the
		/// controls keep their current state. A request to disable is always applied, and an
		/// exception from the selection lookup is swallowed so enabling goes ahead. The same-level
		/// items follow the add state.
		/// </summary>
		private void pivotAddEnable(bool enable)
		{
			/// <summary>
			/// Patch Code!! 
			/// Enable The Pivot Dose Not Mean The Pivot Can Be Added There.
			/// Becuase We Have To Sesitive Whether The New Point's Enabled!!
			/// </summary>
			if ( enable )
			{
				try
				{	
					WavePatternEditors wpe = selectedWavePatternEditors();
					if ( wpe != null && wpe.Ge.SelectedPivotIndex == 0 ) return;
				}
				catch(System.Exception)
				{
					
				}
			}
			/// <summary>
			/// Patch Code!!
			/// Added End!!
			/// </summary>
			pivotAddButtonEnabled(enable);
			contextAddPivot.Enabled = enable ;
			menuAddPivot.Enabled = enable ;
			menuItem8.Enabled = enable ;
			menuSameAsLeft.Enabled = enable ;
		}

		/// <summary>
		/// Redo controls on the toolbar, the Edit menu and the context menu switch together.
		/// </summary>
		private void redoEnable()
		{
			redoButtonEnabled(true);
			menuRedo.Enabled = true ;
			contextRedo.Enabled = true;
		}

		private void redoDisable()
		{
			redoButtonEnabled(false);
			menuRedo.Enabled = false ;
			contextRedo.Enabled = false;
		}

		/// <summary>
		/// Undo controls on the toolbar, the Edit menu and the context menu switch together.
		/// </summary>
		private void undoEnable()
		{
			undoButtonEnabled(true);
			menuUndo.Enabled = true ;
			contextUndo.Enabled = true ;
		}

		private void undoDisable()
		{
			undoButtonEnabled(false);
			menuUndo.Enabled = false ;
			contextUndo.Enabled = false;
		}

		/// <summary>
		/// ch indexes wavePatternGuiArray and point indexes that wave's pivots. Every graph gets a
		/// RefPoint built from pivot point of wave ch, flagged true only for editor ch, and its
		/// reference cursor moved to that pivot.
		/// </summary>
		private void referencePointChanged(int ch,int point)
		{
			for(int i = 0 ; i < wavePatternGuiArray.Count ; ++ i )
			{
				WavePatternGraphEditor ge = ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Ge;
				WavePatternClass wp = ((WavePatternGuiCell)wavePatternGuiArray[ ch ]).Wp;

				if ( i == ch )
					ge.RefP = new RefPoint( point , true , wp[point] ) ;
				else
					ge.RefP = new RefPoint( point , false , wp[point] ) ;
				ge.setRefCursorLocation(wp[ point ]);
			}
		}

		/// <summary>
		/// When the reference pivot moves in one editor, every other editor moves its reference
		/// cursor to the pivot and repaints; the editor that raised the event is left as is.
		/// </summary>
		private void referencePivotMoved(WavePatternEditors mySelf,Pivot p)
		{
			for(int i = 0 ; i < wavePatternGuiArray.Count ; ++ i )
			{
				WavePatternGraphEditor ge = ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Ge;

				if ( !( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Equals(mySelf) ) )
				{
					ge.setRefCursorLocation(p);
					ge.Refresh();
				}
			}
		}

		private void pivotChangeSelection(int index)
		{
			// Only editors wired through initWavePatternEditors raise this, and those exist only
			// in column mode where rfp has been created.
			rfp.refreshDeltaTextBox() ;
		}

		private void buttonUndo_Click(object sender, System.EventArgs e)
		{
			this.wpList.undo();
		}

		private void buttonRedo_Click(object sender, System.EventArgs e)
		{
			this.wpList.redo();
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			// Add and delete buttons act on the selected editor's graph, as the menu items do.
			selectedWavePatternEditors().Ge.addPivot() ;
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			selectedWavePatternEditors().Ge.deletePivot() ;
		}

		/// <summary>
		/// Respond the ClipbaordCopy event.
		/// </summary>
		private void menuItem_ClipboardCopy_Click(object sender, System.EventArgs e)
		{
			// The editor's title component puts the pattern on the clipboard.
			selectedWavePatternEditors().Te.copyPatternToClipboard() ;
		}

		/// <summary>
		/// Respond the ClipbaordPaste event.
		/// </summary>
		private void menuItem_ClipboardPaste_Click(object sender, System.EventArgs e)
		{
			// After a successful paste, the undo and redo controls are switched off and the
			// history is cleared, so undo cannot step back past the paste.
			if ( selectedWavePatternEditors().Te.pastePatternFromClipboard() ) 
			{				
				undoDisable() ;
				redoDisable() ;		
				this.wpList.clearUndoRedo();
				
			}
		}

		/// <summary>
		/// Respond the ClipbaordCopy event.
		/// </summary>
		private void contextMenu_ClipboardCopy_Click(object sender, System.EventArgs e)
		{
			selectedWavePatternEditors().Te.copyPatternToClipboard() ;
		}

		/// <summary>
		/// Respond the ClipbaordPaste event.
		/// </summary>
		private void contextMenu_ClipboardPaste_Click(object sender, System.EventArgs e)
		{
			if ( selectedWavePatternEditors().Te.pastePatternFromClipboard() ) 
			{
				undoDisable() ;
				redoDisable() ;
				this.wpList.clearUndoRedo();
			}
		}
		private void menuEdit_Popup(object sender, System.EventArgs e)
		{
			// Paste is enabled only when the clipboard holds text, checked each time the Edit menu
			// opens.
			IDataObject iData = Clipboard.GetDataObject();
			
			if(iData != null && iData.GetDataPresent(DataFormats.Text))
			{
				this.menuItem_ClipboardPaste.Enabled = true;
			}
			else
			{
				this.menuItem_ClipboardPaste.Enabled = false;
			}
		}

		private void wavePatternEditorContextMenu_Popup(object sender, System.EventArgs e)
		{
			// Same clipboard check for the context menu's paste item.
			IDataObject iData = Clipboard.GetDataObject();
			
			if(iData != null && iData.GetDataPresent(DataFormats.Text))
			{
				this.contextMenu_ClipboardPaste.Enabled = true;
			}
			else
			{
				this.contextMenu_ClipboardPaste.Enabled = false;
			}
		}

		private void contextEdit_Popup(object sender, System.EventArgs e)
		{
		}

		private void contextUndo_Click(object sender, System.EventArgs e)
		{
			this.wpList.undo();
		}

		private void contextRedo_Click(object sender, System.EventArgs e)
		{
			this.wpList.redo();
		}
		
		private void WavePatternEditorForm_Resize(object sender, System.EventArgs e)
		{
			// Refits the reference pane whenever the form changes size.
			AdjustRefPointPanel();		
		}

		/// <summary>
		/// Adds up the heights of the visible editors and tells the reference pane whether they
		/// exceed panel1's height, which with AutoScroll on is when panel1 scrolls. The null check
		/// covers single mode, where rfp is never created.
		/// </summary>
		private void AdjustRefPointPanel() 
		{
			/// 以防门票"Close Order:WavePatternEditorForm > WavePatternEditors"被开枪射破!!!!!

			if ( panel1 != null && rfp != null ) 
			{
				int height = 0 ;
				for ( int i = 0 ; i < wavePatternGuiArray.Count ; ++ i )
				{
					if ( ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Display ) height += ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe.Height ;
				}
			

				if (panel1.Height < height)
				{
					rfp.AdjustPanelWidth(true) ;
				}
				else
				{
					rfp.AdjustPanelWidth(false) ;
				}
			}
		}
		#endregion
		// Save As patch code start
		#region SaveAs
		private void menuSaveAs_Click(object sender, System.EventArgs e)
		{
			// Moves focus off the editor so a pending edit validates, then asks for a name. An
			// invalid name stops here; an existing name asks to overwrite, and No leaves
			// everything unchanged.
			this.wavePatternEditorToolbar.Focus();

			using( PatternNameEditDialog itPatternNameDlg = new PatternNameEditDialog() )
			{
				itPatternNameDlg.Text = "Save As..." ;

				itPatternNameDlg.PatternName = selectedWavePatternEditors().Wp.Name ;
		
				if( itPatternNameDlg.ShowDialog() == DialogResult.OK )
				{
					if (!(itPatternUI.IsValidPatternName(itPatternNameDlg.PatternName)))
					{								
						MessageBox.Show(resources.GetString("PatternNameInvalid"), resources.GetString("PatternNameError"), 
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						
						return;
					}

					if(itAlwgPatternList.Proxy.IndexOf( itPatternNameDlg.PatternName ) != -1)
					{
						if (MessageBox.Show(resources.GetString("PatternNameExistsAndConfirmOverwrite"), "Overwrite Pattern", 
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							// overwrite the pattern & update the current pattern editor & then return 

							IAlwgPattern pt = itAlwgPatternList.Proxy[ itPatternNameDlg.PatternName ]  ;
							((IAlwgTimeAndVoltagePivotList)pt.Shape).Clear() ;
			
							// Overwrite clears the existing pattern's shape and copies in the
							// selected editor's pivots.
							PivotListClass pl = selectedWavePatternEditors().Wp.Pivots ;
							for(int i = 0 ;i < pl.Count ; ++ i )
							{
								((IAlwgTimeAndVoltagePivotList)pt.Shape).Add( pl[ i ].Time.Value , pl[ i ].Level.Value , pl[ i ].Enabled ) ;
							}

							// Runs only when opened from a sequence. With rowNo -1 the selected
							// editor's array index is the row; otherwise rowNo is used.
							if(this.ColumnNo >=0) // to support 'Save As' function in the SequencePane.
							{
								if (this.rowNo == -1 ) // to support 'Save As' function in the WavePattern Pane
								{
									WavePatternEditors wpes = selectedWavePatternEditors();
										
									for(int i=0; i<wavePatternGuiArray.Count; i++)
									{
										if ( wpes == ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe) 
										{
											itAlwgData.Proxy.PatternSequenceList[ i ][ this.columnNo ] = pt ;
											break ;
										}
									}
								}
								else  // to support 'Save As' function in the Sequence Pane 
								{
									itAlwgData.Proxy.PatternSequenceList[ rowNo ][ this.columnNo ] = pt ;
								}

								itSequenceUI.Refresh(this.columnNo) ;
							}

							// The editor and its wave take the saved name so later saves target
							// that pattern.
							selectedWavePatternEditors().Te.setCaption( itPatternNameDlg.PatternName ) ;
							selectedWavePatternEditors().Wp.Name = itPatternNameDlg.PatternName ;

							itPatternUI.RefreshImage(pt.Name);

							// Single-pattern forms also show the new name in the title bar.
							if (this.isSingle == true) 
							{
								this.Text = "Pattern Editor: "+pt.Name; 
							}
						}
						
						return;
					}

					// create a new one 

					IAlwgPattern pt0 = itAlwgPatternList.Proxy.CreatePattern( itPatternNameDlg.PatternName ) ;
					itAlwgPatternList.Proxy.Add(pt0) ;

					itAlwgPatternList.AssertListChange() ;

					PivotListClass pl0 = selectedWavePatternEditors().Wp.Pivots;
					for(int i = 0 ;i < pl0.Count ; ++ i )
					{
						((IAlwgTimeAndVoltagePivotList)pt0.Shape).Add( pl0[ i ].Time.Value , pl0[ i ].Level.Value , pl0[ i ].Enabled ) ;
					}

					// The new pattern replaces the matching sequence cell using the same row
					// choice as the overwrite branch.
					if(this.ColumnNo >=0) // to support 'Save As' function in the SequencePane.
					{
						if (this.rowNo == -1 ) // to support 'Save As' function in the WavePattern Pane
						{
							WavePatternEditors wpes = selectedWavePatternEditors();
										
							for(int i=0; i<wavePatternGuiArray.Count; i++)
							{
								if ( wpes == ((WavePatternGuiCell)wavePatternGuiArray[ i ]).Wpe ) 
								{
									itAlwgData.Proxy.PatternSequenceList[ i ][ this.columnNo ] = pt0 ;
									break ;
								}
							}
						}
						else  // to support 'Save As' function in the Sequence Pane 
						{
							itAlwgData.Proxy.PatternSequenceList[ rowNo ][ this.columnNo ] = pt0 ;
						}

						itSequenceUI.Refresh(this.columnNo) ;
					}

					selectedWavePatternEditors().Te.setCaption( itPatternNameDlg.PatternName ) ;
					selectedWavePatternEditors().Wp.Name = itPatternNameDlg.PatternName ;

					itPatternUI.RefreshImage(pt0.Name);

					if (this.isSingle == true) 
					{
						this.Text = "Pattern Editor: "+pt0.Name; 
					}
				}
			}
		}

		#endregion

		// Save As patch code end

		#region Delegates

		public delegate void WavePatternEditorFormClosed(WavePatternEditorForm myself);
		#endregion

		/// <summary>
		/// Shows the dialog along with the InvariantCulture
		/// This is a work-around to show the dialog in Invariant Culture
		/// that helps eliminate the culture issue.
		/// </summary>
		public DialogResult ShowDialogWithInvariantCulture ()
		{
			// Runs the modal dialog under the invariant culture, so numbers format with '.' as the
			// decimal separator; the finally block restores the thread's culture even if
			// ShowDialog throws.
			CultureInfo original_culture = Thread.CurrentThread.CurrentCulture;

			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;	
		
			try 
			{	
				return ShowDialog ();
			}

			finally
			{	
				Thread.CurrentThread.CurrentCulture = original_culture;
			}
		}

	}
}
