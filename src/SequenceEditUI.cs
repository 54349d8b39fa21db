/*
 * Hosts an editor pane for a grid of pattern sequences, where each row is one sequence labelled
 * with its channel name and each column is one step of the sequence. Initialize binds the pane to
 * an IAlwgDataProxy, and Visualize fills the channel labels and sizes the ColumnSelectionPanelPool
 * that draws the grid. Clicks on columns or pattern cells update the shared selection state
 * (clickedColumns, clickedPatternColumn/Row) and turn the toolbar buttons and context menu items
 * on or off. Insert, delete and move commands raise events so subscribers can change the data,
 * then refresh the grid, re-check the selection and raise DataModified. Initialize must run before
 * any selection or command method, because it creates clickedColumns.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.B1500.DataModels;
using Agilent.B1500.GuiModels;
using Agilent.B1500.GuiModels.Composition;
using Agilent.B1500.Nls;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor {
    /// <summary>
    /// Implements IMessaging so that one messenger reaches both the column panel pool and the
    /// repeat count dialog.
    /// </summary>
    public class SequenceEditUI : TitledParamEditPane, IMessaging {
        #region -- components --

        private IContainer components;
        private Panel panelButton;
        private Panel panelVScroll;
        private Button deleteButton;
        private Button leftButton;
        private Button rightButton;
        private Button insertButton;
        private Button dummyButton;
        private ContextMenu contextMenu;
        private MenuItem menuItem2;
        private MenuItem menuItem9;
        private MenuItem menuItem10;
        private MenuItem contextMenu_Cancel;
        private MenuItem contextMenu_InsertColumn;
        private MenuItem contextMenu_DeleteColumn;
        private MenuItem contextMenu_MoveColumn;
        private MenuItem contextMenu_RepeatCount;
        private MenuItem contextMenu_MoveColumn_ToLeft;
        private MenuItem contextMenu_MoveColumn_ToRight;
        private MenuItem contextMenu_Edit;
        private MenuItem contextMenu_Edit_Pattern;
        private MenuItem contextMenu_Edit_Column;
        /// <summary>
        /// The scrollable grid of columns; its vertical offset is copied to channelsPanel so the
        /// row labels stay aligned with it.
        /// </summary>
        private SequenceEditPanel sequencesPanel;
        private ChannelEditPanel channelsPanel;
        private Panel panelChannels;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.panelButton = new System.Windows.Forms.Panel();
            this.rightButton = new System.Windows.Forms.Button();
            this.leftButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.insertButton = new System.Windows.Forms.Button();
            this.panelVScroll = new System.Windows.Forms.Panel();
            this.sequencesPanel = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.SequenceEditPanel();
            this.panelChannels = new System.Windows.Forms.Panel();
            this.channelsPanel = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.ChannelEditPanel();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.contextMenu_Cancel = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.contextMenu_InsertColumn = new System.Windows.Forms.MenuItem();
            this.contextMenu_DeleteColumn = new System.Windows.Forms.MenuItem();
            this.contextMenu_MoveColumn = new System.Windows.Forms.MenuItem();
            this.contextMenu_MoveColumn_ToLeft = new System.Windows.Forms.MenuItem();
            this.contextMenu_MoveColumn_ToRight = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.contextMenu_RepeatCount = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.contextMenu_Edit = new System.Windows.Forms.MenuItem();
            this.contextMenu_Edit_Pattern = new System.Windows.Forms.MenuItem();
            this.contextMenu_Edit_Column = new System.Windows.Forms.MenuItem();
            this.basepanel.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.panelVScroll.SuspendLayout();
            this.panelChannels.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Caption
            // 
            this.label_Caption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(181)))), ((int)(((byte)(177)))));
            this.label_Caption.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.label_Caption.Size = new System.Drawing.Size(730, 22);
            this.label_Caption.Text = "Sequence Editor";
            this.label_Caption.Click += new System.EventHandler(this.label_Caption_Click);
            // 
            // basepanel
            // 
            this.basepanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(239)))), ((int)(((byte)(236)))));
            this.basepanel.Controls.Add(this.panelVScroll);
            this.basepanel.Controls.Add(this.panelButton);
            this.basepanel.Size = new System.Drawing.Size(790, 5578);
            // 
            // panelButton
            // 
            this.panelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelButton.BackColor = System.Drawing.SystemColors.Control;
            this.panelButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelButton.Controls.Add(this.rightButton);
            this.panelButton.Controls.Add(this.leftButton);
            this.panelButton.Controls.Add(this.deleteButton);
            this.panelButton.Controls.Add(this.insertButton);
            this.panelButton.Location = new System.Drawing.Point(0, 0);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(730, 40);
            this.panelButton.TabIndex = 0;
            // 
            // rightButton
            // 
            this.rightButton.Enabled = false;
            this.rightButton.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.rightButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.rightButton.Location = new System.Drawing.Point(370, 7);
            this.rightButton.Name = "rightButton";
            this.rightButton.Size = new System.Drawing.Size(86, 24);
            this.rightButton.TabIndex = 4;
            this.rightButton.Text = "To Right";
            this.rightButton.Click += new System.EventHandler(this.rightButton_Click);
            // 
            // leftButton
            // 
            this.leftButton.Enabled = false;
            this.leftButton.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.leftButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.leftButton.Location = new System.Drawing.Point(278, 7);
            this.leftButton.Name = "leftButton";
            this.leftButton.Size = new System.Drawing.Size(86, 24);
            this.leftButton.TabIndex = 3;
            this.leftButton.Text = "To Left";
            this.leftButton.Click += new System.EventHandler(this.leftButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Enabled = false;
            this.deleteButton.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.deleteButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deleteButton.Location = new System.Drawing.Point(143, 7);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(129, 24);
            this.deleteButton.TabIndex = 2;
            this.deleteButton.Text = "Delete Column";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // insertButton
            // 
            this.insertButton.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.insertButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.insertButton.Location = new System.Drawing.Point(8, 7);
            this.insertButton.Name = "insertButton";
            this.insertButton.Size = new System.Drawing.Size(129, 24);
            this.insertButton.TabIndex = 1;
            this.insertButton.Text = "Insert Column";
            this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
            // 
            // panelVScroll
            // 
            this.panelVScroll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelVScroll.AutoScroll = true;
            this.panelVScroll.Controls.Add(this.sequencesPanel);
            this.panelVScroll.Controls.Add(this.panelChannels);
            this.panelVScroll.Location = new System.Drawing.Point(0, 40);
            this.panelVScroll.Name = "panelVScroll";
            this.panelVScroll.Size = new System.Drawing.Size(648, 496);
            this.panelVScroll.TabIndex = 1;
            // 
            // sequencesPanel
            // 
            this.sequencesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sequencesPanel.Location = new System.Drawing.Point(136, 0);
            this.sequencesPanel.Name = "sequencesPanel";
            this.sequencesPanel.Size = new System.Drawing.Size(512, 496);
            this.sequencesPanel.TabIndex = 6;
            this.sequencesPanel.ViewOffset = new System.Drawing.Point(0, 0);
            this.sequencesPanel.Click += new System.EventHandler(this.sequencesPanel_Click);
            this.sequencesPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sequencesPanel_MouseDown);
            this.sequencesPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sequencesPanel_MouseUp);
            // 
            // panelChannels
            // 
            this.panelChannels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelChannels.BackColor = System.Drawing.SystemColors.Control;
            this.panelChannels.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelChannels.Controls.Add(this.channelsPanel);
            this.panelChannels.Location = new System.Drawing.Point(0, 0);
            this.panelChannels.Name = "panelChannels";
            this.panelChannels.Size = new System.Drawing.Size(136, 496);
            this.panelChannels.TabIndex = 0;
            // 
            // channelsPanel
            // 
            this.channelsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelsPanel.Location = new System.Drawing.Point(0, 0);
            this.channelsPanel.Name = "channelsPanel";
            this.channelsPanel.Size = new System.Drawing.Size(134, 566);
            this.channelsPanel.TabIndex = 5;
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.contextMenu_Cancel,
            this.menuItem2,
            this.contextMenu_InsertColumn,
            this.contextMenu_DeleteColumn,
            this.contextMenu_MoveColumn,
            this.menuItem9,
            this.contextMenu_RepeatCount,
            this.menuItem10,
            this.contextMenu_Edit});
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // contextMenu_Cancel
            // 
            this.contextMenu_Cancel.Index = 0;
            this.contextMenu_Cancel.Text = "Cancel";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "-";
            // 
            // contextMenu_InsertColumn
            // 
            this.contextMenu_InsertColumn.Index = 2;
            this.contextMenu_InsertColumn.Text = "Insert Column";
            this.contextMenu_InsertColumn.Click += new System.EventHandler(this.contextMenu_InsertColumn_Click);
            // 
            // contextMenu_DeleteColumn
            // 
            this.contextMenu_DeleteColumn.Enabled = false;
            this.contextMenu_DeleteColumn.Index = 3;
            this.contextMenu_DeleteColumn.Text = "Delete Column";
            this.contextMenu_DeleteColumn.Click += new System.EventHandler(this.contextMenu_DeleteColumn_Click);
            // 
            // contextMenu_MoveColumn
            // 
            this.contextMenu_MoveColumn.Enabled = false;
            this.contextMenu_MoveColumn.Index = 4;
            this.contextMenu_MoveColumn.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.contextMenu_MoveColumn_ToLeft,
            this.contextMenu_MoveColumn_ToRight});
            this.contextMenu_MoveColumn.Text = "Move Column";
            // 
            // contextMenu_MoveColumn_ToLeft
            // 
            this.contextMenu_MoveColumn_ToLeft.Enabled = false;
            this.contextMenu_MoveColumn_ToLeft.Index = 0;
            this.contextMenu_MoveColumn_ToLeft.Text = "To Left";
            this.contextMenu_MoveColumn_ToLeft.Click += new System.EventHandler(this.contextMenu_MoveColumn_ToLeft_Click);
            // 
            // contextMenu_MoveColumn_ToRight
            // 
            this.contextMenu_MoveColumn_ToRight.Enabled = false;
            this.contextMenu_MoveColumn_ToRight.Index = 1;
            this.contextMenu_MoveColumn_ToRight.Text = "To Right";
            this.contextMenu_MoveColumn_ToRight.Click += new System.EventHandler(this.contextMenu_MoveColumn_ToRight_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 5;
            this.menuItem9.Text = "-";
            // 
            // contextMenu_RepeatCount
            // 
            this.contextMenu_RepeatCount.Enabled = false;
            this.contextMenu_RepeatCount.Index = 6;
            this.contextMenu_RepeatCount.Text = "Repeat Count";
            this.contextMenu_RepeatCount.Click += new System.EventHandler(this.contextMenu_RepeatCount_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 7;
            this.menuItem10.Text = "-";
            // 
            // contextMenu_Edit
            // 
            this.contextMenu_Edit.Enabled = false;
            this.contextMenu_Edit.Index = 8;
            this.contextMenu_Edit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.contextMenu_Edit_Pattern,
            this.contextMenu_Edit_Column});
            this.contextMenu_Edit.Text = "Edit";
            // 
            // contextMenu_Edit_Pattern
            // 
            this.contextMenu_Edit_Pattern.Enabled = false;
            this.contextMenu_Edit_Pattern.Index = 0;
            this.contextMenu_Edit_Pattern.Text = "Pattern";
            this.contextMenu_Edit_Pattern.Click += new System.EventHandler(this.contextMenu_Edit_Pattern_Click);
            // 
            // contextMenu_Edit_Column
            // 
            this.contextMenu_Edit_Column.Enabled = false;
            this.contextMenu_Edit_Column.Index = 1;
            this.contextMenu_Edit_Column.Text = "Column";
            this.contextMenu_Edit_Column.Click += new System.EventHandler(this.contextMenu_Edit_Column_Click);
            // 
            // SequenceEditUI
            // 
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Name = "SequenceEditUI";
            this.Size = new System.Drawing.Size(650, 560);
            this.basepanel.ResumeLayout(false);
            this.panelButton.ResumeLayout(false);
            this.panelVScroll.ResumeLayout(false);
            this.panelChannels.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region -- events --

        /// <summary>
        /// Private backing events, exposed through the public add/remove events near the end of the
        /// class. The constructor subscribes Fallback to each one, so invoking them directly never
        /// meets a null delegate.
        /// </summary>
        private event EventHandler dataModified;
        private event EventHandler columnInserted;
        private event EventHandler columnDeleted;
        private event EventHandler columnMovedToLeft;
        private event EventHandler columnMovedToRight;

        #endregion

        #region -- properties --

        public PatternEditUI Pattern {
            get { return patternEditUI; }
            set { patternEditUI = value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy; it holds boxed ints kept unique and in
        /// ascending order by ColumnClicked. It is null until Initialize runs.
        /// </summary>
        public ArrayList ClickedColumns {
            get { return clickedColumns; }
        }

        /// <summary>
        /// Besides storing the count, the setter drops a pattern-cell selection that now falls
        /// outside the grid, and resizes the pool. For example, with clickedPatternColumn 5,
        /// setting the count to 5 resets it to -1. clickedPatternRow is left as it is.
        /// </summary>
        public int NumberOfColumns {
            get { return numberOfColumns; }
            set {
                numberOfColumns = value;
                if (clickedPatternColumn >= numberOfColumns) {
                    clickedPatternColumn = -1;
                }
                columnPanels.ColumnsCount = value;
            }
        }

        public IAlwgDataProxy AlwgData {
            get { return alwg; }
        }

        public Panel PanelVScroll {
            get { return panelVScroll; }
        }

        public SequenceEditPanel SequencesPanel {
            get { return sequencesPanel; }
        }

        public ContextMenu PopupMenu {
            get { return contextMenu; }
        }
        #endregion

        #region -- private member variables --

        private IAlwgDataProxy alwg;
        private IAlwgPatternListProxy patternList;
        private PatternEditUI patternEditUI;
        private ArrayList clickedColumns;
        /// <summary>
        /// -1 in either field means no single pattern cell is selected; EditPattern() and IsClicked
        /// read these values.
        /// </summary>
        private int clickedPatternColumn;
        private int clickedPatternRow;
        private int numberOfColumns;
        private ColumnSelectionPanelPool columnPanels;
        /// <summary>
        /// Last mouse button seen on sequencesPanel, because the Click event carries no button
        /// information. It defaults to Left, so a Click with no prior MouseDown counts as a left
        /// click.
        /// </summary>
        private MouseButtons button = MouseButtons.Left;
        #endregion

        #region -- constructor & class member methods --
        public SequenceEditUI() {
            InitializeComponent();
            // InitializeComponent never assigns components, so the container is created here.
            // Adding contextMenu to it lets Dispose release the menu.
            if (null == components) {
                components = new Container();
            }
            components.Add(contextMenu);

            messenger = null;

            dataModified += new EventHandler( Fallback );

            columnPanels = new ColumnSelectionPanelPool( this );
            columnInserted += new EventHandler( Fallback );
            columnDeleted += new EventHandler( Fallback );
            columnMovedToLeft += new EventHandler( Fallback );
            columnMovedToRight += new EventHandler( Fallback );
            sequencesPanel.ViewPanelScroll += new EventHandler(sequencesPanel_ViewPanelScroll);
            // A zero-size button that serves only as a focus target for UpdateRepeatCount.
            dummyButton = new Button( );
            dummyButton.Size = new Size( 0,0 );
            panelButton.Controls.Add(dummyButton);
        }

        /// <summary>
        /// Resets all selection state and rebuilds the view. numberOfColumns is zeroed directly
        /// here; Visualize then sets the real count through the property so the pool is resized.
        /// </summary>
        public void Initialize( IAlwgDataProxy data ) {
            alwg = data;
            patternList = data.PatternList;
            clickedColumns = new ArrayList();
            clickedPatternColumn = -1;
            clickedPatternRow = -1;
            numberOfColumns = 0;
            sequencesPanel.ContextMenu = this.contextMenu;
            Visualize();
        }

        /// <summary>
        /// Layout is suspended while channel labels are rebuilt and the pool dimensions change, so
        /// the controls are not laid out again after each step. panelVScroll resumes with layout
        /// forced so its scroll area follows the new content size.
        /// </summary>
        private void Visualize() {
            basepanel.SuspendLayout();
            panelButton.SuspendLayout();
            panelVScroll.SuspendLayout();
            SuspendLayout();
			
            channelsPanel.Clear();
			
            IAlwgPatternSequenceList sequences = alwg.Proxy.PatternSequenceList;
            
            // Channel Panel
            for ( int i = 0, iEnd = sequences.Count; i < iEnd; i ++ ) {
                IAlwgPatternSequence sequence = sequences[i];
                this.channelsPanel.Add( sequence.Channel.Name );
            }
			
            // Goes through the property rather than the field, so the pool gets the column count
            // and a stale pattern-cell column is cleared. The row count follows right after.
            NumberOfColumns = sequences.SequenceLength;
            columnPanels.RowsCount = sequences.Count;
            
            basepanel.ResumeLayout(false);
            panelButton.ResumeLayout(false);
            panelVScroll.ResumeLayout(true);
            ResumeLayout(false);
        }
				
        /// <summary>
        /// Shifts the list position by one, so the first pattern in the list maps to 1.
        /// </summary>
        private int GetPatternIndex(string patternName) {
            return alwg.Proxy.PatternList.IndexOf(patternName)+1;
        }
		
        #endregion
		
        #region -- private methods --
		
        #region -- event trigger methods --

        /// <summary>
        /// Focus moves to the hidden button before the menu appears, so a field still being edited
        /// loses focus first.
        /// </summary>
        private void label_Caption_Click(object sender, EventArgs e) {
            UpdateRepeatCount();
            contextMenu.Show(this.label_Caption, new Point(0,0));
        }
		
        private void sequencesPanel_MouseDown(object sender, MouseEventArgs e) {
            button = e.Button;
        }
		
        private void sequencesPanel_MouseUp(object sender, MouseEventArgs e) {
            button = e.Button;
        }
		
        /// <summary>
        /// Only a left click on the grid background clears the column selection. A right click
        /// leaves it in place, so the context menu acts on the columns already chosen.
        /// clickedPatternColumn/Row are not reset here.
        /// </summary>
        private void sequencesPanel_Click(object sender, EventArgs e) {
            if( button.Equals( MouseButtons.Left ) ) {
                insertButton.Enabled = contextMenu_InsertColumn.Enabled
                    = columnPanels.CanAddColumn;
                deleteButton.Enabled = false;
                leftButton.Enabled = false;
                rightButton.Enabled = false;
                contextMenu_DeleteColumn.Enabled = false;
                contextMenu_MoveColumn.Enabled = false;
                contextMenu_RepeatCount.Enabled = false;
                contextMenu_Edit.Enabled = false;
                clickedColumns.Clear();
                UpdateStatus();
            }
        }
		
        private void insertButton_Click(object sender, EventArgs e) {
            this.InsertColumn();
		}
		
		private void deleteButton_Click(object sender, EventArgs e) {
            this.DeleteColumn();
		}
		
		private void leftButton_Click(object sender, EventArgs e) {
            this.MoveColumnToLeft();
		}
		
		private void rightButton_Click(object sender, EventArgs e) {
            this.MoveColumnToRight();
		}
		
		private void contextMenu_Popup(object sender, EventArgs e) {
            this.UpdateRepeatCount();
		}
		
		private void contextMenu_InsertColumn_Click(object sender, EventArgs e) {
            this.InsertColumn();
		}
		
		private void contextMenu_DeleteColumn_Click(object sender, EventArgs e) {
            this.DeleteColumn();
		}
		
		private void contextMenu_MoveColumn_ToLeft_Click(object sender, EventArgs e) {
            this.MoveColumnToLeft();
		}
		
		private void contextMenu_MoveColumn_ToRight_Click(object sender, EventArgs e) {
            this.MoveColumnToRight();
		}
		
		private void contextMenu_RepeatCount_Click(object sender, EventArgs e) {
            this.RepeatCount();
		}
		
		private void contextMenu_Edit_Pattern_Click(object sender, EventArgs e) {
            this.EditPattern();
		}
		
		private void contextMenu_Edit_Column_Click(object sender, EventArgs e) {
            this.EditColumn();
		}
        #endregion
		
        #endregion

        #region -- public methods --
		
        public void UpdateStatus() {
            columnPanels.UpdateStatus();
        }
		
        public void Refresh(int focusColumn) {
            columnPanels.Refresh(focusColumn);
		}

        /// <summary>
        /// Works without any selection. Subscribers to ColumnInserted change the data first; then
        /// the view refreshes around the first selected column, or around the last column when none
        /// is selected. For example, with 4 columns and no selection the focus is column 3.
        /// </summary>
        public void InsertColumn() {
            columnInserted( this, EventArgs.Empty );
            int column = numberOfColumns-1;
            if( clickedColumns.Count > 0 ) {
                column = (int)clickedColumns[0];
            }
            this.Refresh(column);
            ColumnClickedInternal();
            dataModified( this, EventArgs.Empty );
        }

        /// <summary>
        /// The event is raised before the selection is cleared, so handlers can still read
        /// ClickedColumns. Clearing it afterwards lets ColumnClickedInternal disable the column
        /// commands.
        /// </summary>
        public void DeleteColumn() {
            if(clickedColumns.Count==0) {
                return;
            }
            this.columnDeleted( this, EventArgs.Empty );
            int column = (int)clickedColumns[0];
            clickedColumns.Clear();
            this.Refresh( column );
            ColumnClickedInternal();
            dataModified( this, EventArgs.Empty );
        }

        /// <summary>
        /// Focuses the leftmost selected column. The selection list is not shifted here, so the
        /// enabled states are re-checked against the same indices.
        /// </summary>
        public void MoveColumnToLeft() {
            if(clickedColumns.Count==0) {
                return;
            }
            this.columnMovedToLeft( this, EventArgs.Empty );
            int column = (int)clickedColumns[0];
            this.Refresh( column );
            ColumnClickedInternal();
            dataModified( this, EventArgs.Empty );
        }

        /// <summary>
        /// Mirrors MoveColumnToLeft, but focuses the rightmost selected column, which is the last
        /// entry in the sorted list.
        /// </summary>
        public void MoveColumnToRight() {
            if(clickedColumns.Count==0) {
                return;
            }
            this.columnMovedToRight( this, EventArgs.Empty );
            int column = (int)clickedColumns[clickedColumns.Count-1];
            this.Refresh( column );
            ColumnClickedInternal();
            dataModified( this, EventArgs.Empty );
        }

        /// <summary>
        /// Opens the editor on the first selected column, and only when at least one sequence
        /// exists. DataModified is raised only when the dialog closes with OK.
        /// </summary>
        public void EditColumn() {
            if( alwg.Proxy.PatternSequenceList.Count > 0 ) {
                UpdateRepeatCount();
                int index = (int)clickedColumns[0];
                WavePatternEditorForm wpe = new WavePatternEditorForm(
                    index,
                    alwg);
                wpe.PatternUI = this.Pattern;
                wpe.SequenceUI = this;
                if( DialogResult.OK == wpe.ShowDialogWithInvariantCulture() ) {
                    this.dataModified( this, EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Same as EditColumn() but for a column given by the caller, so it does not depend on the
        /// current selection.
        /// </summary>
        public void EditColumn( int column ) {
            if( alwg.Proxy.PatternSequenceList.Count > 0 ) {
                UpdateRepeatCount();
                WavePatternEditorForm wpe = new WavePatternEditorForm(
                    column,
                    alwg);
                wpe.PatternUI = this.Pattern;
                wpe.SequenceUI = this;
                if( DialogResult.OK == wpe.ShowDialogWithInvariantCulture() ) {
                    this.dataModified( this, EventArgs.Empty );
                }
            }
        }

        /// <summary>
        /// Edits the cell recorded by the last PatternClicked(true, ...). Both indices are -1 when
        /// no cell is selected.
        /// </summary>
        public void EditPattern() {
            UpdateRepeatCount();
            WavePatternEditorForm wpe = new WavePatternEditorForm(
                clickedPatternColumn,
                clickedPatternRow,
                alwg);
            wpe.PatternUI = this.Pattern;
            wpe.SequenceUI = this;
            if( DialogResult.OK == wpe.ShowDialogWithInvariantCulture() ) {
                this.dataModified( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Opens the editor on a cell given by the caller instead of on the stored cell selection.
        /// </summary>
        public void EditPattern( int column, int row ) {
            UpdateRepeatCount();
            WavePatternEditorForm wpe = new WavePatternEditorForm(
                column,
                row,
                alwg);
            wpe.PatternUI = this.Pattern;
            wpe.SequenceUI = this;
            if( DialogResult.OK == wpe.ShowDialogWithInvariantCulture() ) {
                this.dataModified( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Indices outside the grid are ignored and raise nothing. An empty name writes the list's
        /// default pattern; any other name is looked up in the pattern list. DataModified is raised
        /// only after a cell is actually written.
        /// </summary>
        public void ChangePattern(int column, int row, string patternName) {
            IAlwgPatternSequenceList sequenceList 
                = alwg.Proxy.PatternSequenceList;
			
            if(row>=0 && row<sequenceList.Count) {
                IAlwgPatternSequence ps = sequenceList[row];
                if(column>=0 && column<ps.Length) {
                    if(patternName=="") {
                        ps[column] = alwg.Proxy.PatternSequenceList.DefaultPattern;
                    } else {
                        ps[column] = alwg.Proxy.PatternList[patternName];
                    }
                    this.dataModified( this, EventArgs.Empty );
                }
            }		
        }

        /// <summary>
        /// The dialog writes through the proxy straight into the repetition list, so the old values
        /// are saved first. On Cancel they are written back; for example, columns [2,5] holding 1
        /// and 3 get 1 and 3 again. On OK only the panels that FindColumn returns are refreshed.
        /// </summary>
        public void RepeatCount() {
            if( clickedColumns.Count == 0 ) {
                return;
            }
            IAlwgPatternRepetitionList repeatCounts = alwg.Proxy.PatternSequenceList.RepetitionList;
            int[] columns = new int[ clickedColumns.Count ];
            int[] oldValues = new int[ clickedColumns.Count ];
            
            for ( int i=0,iEnd=clickedColumns.Count;i<iEnd;i++) {
                int column = (int)clickedColumns[i];
                columns[i] = column;
                oldValues[i] = repeatCounts[column];
            }

            RepeatCountProxy proxy = new RepeatCountProxy(repeatCounts, columns );
            using(RepeatCountDialog rcd = new RepeatCountDialog(proxy)) {
                rcd.Field.Coordinator.Messenger = messenger;
                if( DialogResult.OK == rcd.ShowDialog() ) {
                    for ( int i=0,iEnd=columns.Length;i<iEnd;i++) {
                        ColumnSelectionPanel panel = columnPanels.FindColumn( columns[i] );
                        if( null != panel ) {
                            panel.UpdateRepeatCountField();
                        }
                    }
                    dataModified( this, EventArgs.Empty );
                } else {
                    for ( int i=0,iEnd=columns.Length;i<iEnd;i++) {
                        repeatCounts[columns[i]] = oldValues[i];
                    }
                }
            }
            
        }

        /// <summary>
        /// Keeps clickedColumns free of duplicates and sorted ascending, which the move commands
        /// and the neighbour checks below depend on. Removing a column that is not in the list
        /// changes nothing.
        /// </summary>
        public void ColumnClicked( bool clicked, int column ) {
            if( clicked ) {
                if( !clickedColumns.Contains( column ) ) {
                    clickedColumns.Add( column );
                    clickedColumns.Sort();
                }
            } else {
                clickedColumns.Remove( column );
                clickedColumns.Sort();
            }
            this.ColumnClickedInternal();
        }
		
        /// <summary>
        /// Recomputes every command state from the current column selection. A column selection
        /// also cancels the pattern-cell column (the row is kept).
        /// </summary>
        private void ColumnClickedInternal() {
            if( clickedColumns.Count>0 ) {
                insertButton.Enabled = contextMenu_InsertColumn.Enabled
                    = columnPanels.CanAddColumn;
                deleteButton.Enabled = true;
                contextMenu_DeleteColumn.Enabled = true;
                contextMenu_RepeatCount.Enabled = true;
                clickedPatternColumn = -1;
                bool moveLeftAble = false;
                bool moveRightAble = false;
                // A side can be moved when at least one selected column has an unselected
                // neighbour on that side and is not at the grid edge. With 4 columns and {0,1}
                // selected, left is off (0 is at the edge and 1 borders 0) and right is on (2 is
                // free). With all of {0,1,2,3} selected, both are off.
                for( int i=0, iEnd=clickedColumns.Count; i<iEnd; i ++) {
                    if((int)clickedColumns[i]!=0 &&
                        !clickedColumns.Contains((int)clickedColumns[i]-1)) {
                        moveLeftAble = true;
                    }
                    if((int)clickedColumns[i]!=numberOfColumns-1 && 
                        !clickedColumns.Contains((int)clickedColumns[i]+1)) {
                        moveRightAble = true;
                    }
                }
                if(!moveLeftAble && !moveRightAble) {
                    leftButton.Enabled = false;
                    rightButton.Enabled = false;
                    contextMenu_MoveColumn.Enabled = false;
                } else {
                    if( moveLeftAble ) {
                        leftButton.Enabled = true;
                        contextMenu_MoveColumn.Enabled = true;
                        contextMenu_MoveColumn_ToLeft.Enabled = true;
                    } else {
                        leftButton.Enabled = false;
                        contextMenu_MoveColumn_ToLeft.Enabled = false;
                    }
					if( moveRightAble ){
                        rightButton.Enabled = true;
                        contextMenu_MoveColumn.Enabled = true;
                        contextMenu_MoveColumn_ToRight.Enabled = true;
                    } else {
                        rightButton.Enabled = false;
                        contextMenu_MoveColumn_ToRight.Enabled = false;
                    }
                }
                // Edit is offered only for a single column; its Column entry also needs at least
                // one sequence, and Pattern is off while a column is selected.
                if( clickedColumns.Count == 1 ) {
                    contextMenu_Edit.Enabled = true;
                    contextMenu_Edit_Column.Enabled = alwg.Proxy.PatternSequenceList.Count>0;
                    contextMenu_Edit_Pattern.Enabled = false;
                } else {
                    contextMenu_Edit.Enabled = false;
                }
            } else {
                insertButton.Enabled = contextMenu_InsertColumn.Enabled
                    = columnPanels.CanAddColumn;
                deleteButton.Enabled = false;
                leftButton.Enabled = false;
                rightButton.Enabled = false;
                contextMenu_DeleteColumn.Enabled = false;
                contextMenu_MoveColumn.Enabled = false;
                contextMenu_RepeatCount.Enabled = false;
                contextMenu_Edit.Enabled = false;
            }
        }
		
        /// <summary>
        /// Selecting a pattern cell excludes a column selection. Both branches disable the column
        /// commands and end by clearing clickedColumns; only the clicked branch enables Edit &gt;
        /// Pattern and records the cell.
        /// </summary>
        public void PatternClicked( bool clicked, int column, int row ) {
            if( clicked ) {
                insertButton.Enabled = contextMenu_InsertColumn.Enabled
                    = columnPanels.CanAddColumn;
                deleteButton.Enabled = false;
                leftButton.Enabled = false;
                rightButton.Enabled = false;
                contextMenu_DeleteColumn.Enabled = false;
                contextMenu_MoveColumn.Enabled = false;
                contextMenu_RepeatCount.Enabled = false;
                contextMenu_Edit.Enabled = true;
                contextMenu_Edit_Column.Enabled = false;
                contextMenu_Edit_Pattern.Enabled = true;
                clickedPatternColumn = column;
                clickedPatternRow = row;
            } else {
                insertButton.Enabled = contextMenu_InsertColumn.Enabled
                    = columnPanels.CanAddColumn;
                deleteButton.Enabled = false;
                leftButton.Enabled = false;
                rightButton.Enabled = false;
                contextMenu_DeleteColumn.Enabled = false;
                contextMenu_MoveColumn.Enabled = false;
                contextMenu_RepeatCount.Enabled = false;
                contextMenu_Edit.Enabled = false;
                clickedPatternColumn = -1;
                clickedPatternRow = -1;
            }
			
            clickedColumns.Clear();
        }

        /// <summary>
        /// True only when the given cell matches the stored pattern-cell selection; with nothing
        /// selected, only (-1,-1) matches.
        /// </summary>
        public bool IsClicked(int column, int row) {
        	return ((clickedPatternColumn==column) && (clickedPatternRow==row));

        }

        /// <summary>
        /// Zeroes the pool's dimensions before Visualize sets them again from the data, then asks
        /// the pool to update its panels.
        /// </summary>
        public void UpdateView() {
            columnPanels.RowsCount = 0;
            columnPanels.ColumnsCount = 0;
            Visualize();
            columnPanels.UpdateView();
        }
		
        /// <summary>
        /// Moving focus to the hidden button takes it from the control that had it, so that
        /// control's leave and validation handling runs before repeat counts are read or changed.
        /// </summary>
        public void UpdateRepeatCount() {
            this.dummyButton.Focus();            
        }

        #region -- Alternative methods to invoker --

        /// <summary>
        /// A no-op handler subscribed to every private event so that raising one with no outside
        /// subscriber does nothing.
        /// </summary>
        private void Fallback( object sender, EventArgs e ) {

        }
		
        #endregion
        #endregion

		
        #region -- Interfaces --
        #region -- columnts --
        #region -- ColumnListener --
        /// <summary>
        /// Outside listeners attach here; the private events are raised by the command and edit
        /// methods after each change to the data.
        /// </summary>
        public event EventHandler DataModified {
            add { this.dataModified += value; }
            remove { this.dataModified -= value; }
        }
		    
        public event EventHandler ColumnInserted {
            add { this.columnInserted += value; }
            remove { this.columnInserted -= value; }
        }

        public event EventHandler ColumnDeleted {
            add { this.columnDeleted += value; }
            remove { this.columnDeleted -= value; }
        }
		    
        public event EventHandler ColumnMovedToLeft {
            add { this.columnMovedToLeft += value; }
            remove { this.columnMovedToLeft -= value; }
        }
	
        public event EventHandler ColumnMovedToRight {
            add { this.columnMovedToRight += value; }
            remove { this.columnMovedToRight -= value; }
        }
        #endregion
		
        #endregion
        #endregion

        /// <summary>
        /// Copies the grid's vertical scroll offset to the channel label panel so the labels stay
        /// level with their rows.
        /// </summary>
        private void sequencesPanel_ViewPanelScroll(object sender, EventArgs e) {
            channelsPanel.SetVerticalOffset( sequencesPanel.ViewOffset.Y );
        }
		
        #region -- Implementations --
        #region -- ColumnSelection --
        /// <summary>
        /// PatternClicked with false and -1 indices resets both the cell and the column selection
        /// and disables the selection-based commands.
        /// </summary>
        public void ClearSelection() {
            PatternClicked( false, -1,-1 );
        }
        #endregion
		
        #region -- IMessaging --
        private IMessenger messenger;
        /// <summary>
        /// A null messenger is ignored and the previous one is kept. The stored value is also used
        /// by RepeatCount for the dialog, where it stays null if this was never called.
        /// </summary>
        public void SetMessenger(IMessenger messenger) {
            if( null != messenger ) {
                this.messenger = messenger;
                    columnPanels.SetMessenger(messenger);
            }
        }
        #endregion
        #endregion
    }
}
