/*
 * A user control that edits one wave pattern through a graph editor and a table editor side by
 * side, with an optional channel-number panel on the left. After InitializeComponent, initialize
 * builds both editors on the same WavePatternClass and subscribes to their events. A selection in
 * either editor sets Selected, which raises wavePatternEditorsSelected and marks both editors
 * selected. Pivot selections are then passed between graph and table so both show the same pivot.
 * Reference-pivot moves from the graph are re-raised with this control as the sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.B1500.Common;
using Agilent.B1500.Nls;
using Agilent.B1500.Graphing;
using Agilent.B1500.Test.Methods.ServiceInterface.PrimitiveTest.AlwgEditor;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    public partial class WavePatternEditors : System.Windows.Forms.UserControl
    {
        #region Private constants
        /// <summary>
        /// Base editor heights: single mode is used alone and gets the taller editor, multi mode
        /// stacks several controls.
        /// </summary>
        private const int SINGLE_EDITOR_HEIGHT = 480;       
        private const int MULTI_EDITOR_HEIGHT = 320;
        #endregion

        #region Private variables
        private System.Windows.Forms.Panel chanNoPanel;
        private System.Windows.Forms.Label chNoLabel;
   
        /// <summary>
        /// Both editors are created in initialize, so they are null until a constructor has run it.
        /// </summary>
        private WavePatternGraphEditor ge;
        private WavePatternTableEditor te;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
      
        private WavePatternClass wp = null;

        /// <summary>
        /// Backing delegates for the custom events below; the add and remove accessors combine and
        /// remove handlers on these fields.
        /// </summary>
        private WavePatternEditorsSelectedDelegate this_SelectedPE;
        private WavePatternGraphTimeScaleChangedDelegate this_TSC;
        private WavePatternGraphReferencePivotMovedDelegate this_ReferencePivotMoved;
      

        private bool selected = false;
        #endregion

        #region Properties
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                if (this.selected != value)
                {
                    // The event fires before the field is updated and only on a change to true, so
                    // handlers still read Selected as false.
                    if (value && this.this_SelectedPE != null)
                    {
                        this.this_SelectedPE(this);
                    }
                    this.selected = value;
                    // we are selected but ge is not selected, we are here because
                    // mouse clicked directly on the window (say not in any of the
                    // graph/table controls),. need to make sure gets the selection
                    if (ge.Selected != value)
                    {
                        ge.Selected = value;
                        te.Selected = value;
                        if (this.selected)
                        {
                            // Copies the graph's current pivot into the table so the two views
                            // agree once this control gains selection.
                            te.setSelectedPivot(ge.SelectedPivotIndex);
                            te.Focus();
                        }
                    }
                }
            }
        }

        public WavePatternClass Wp { get { return wp; } }
        #endregion

        #region Public events
        public event WavePatternEditorsSelectedDelegate wavePatternEditorsSelected
        {
            add
            {
                this_SelectedPE = (WavePatternEditorsSelectedDelegate)System.Delegate.Combine(this_SelectedPE, value);
            }
            remove
            {
                this_SelectedPE = (WavePatternEditorsSelectedDelegate)System.Delegate.Remove(this_SelectedPE, value);
            }
        }
        #endregion

        #region public delegate
        public delegate void WavePatternEditorsSelectedDelegate(WavePatternEditors mySelf);
        public delegate void WavePatternGraphTimeScaleChangedDelegate(WavePatternEditors mySelf, Time min, Time max);
        public delegate void WavePatternGraphReferencePivotMovedDelegate(WavePatternEditors mySelf, Pivot p);
        #endregion

        #region public properties
        public WavePatternGraphEditor Ge { get { return ge; } }

        public WavePatternTableEditor Te { get { return te; } }

        public event WavePatternGraphTimeScaleChangedDelegate wavePatternTimeScaleChanged
        {
            add
            {
                this_TSC = (WavePatternGraphTimeScaleChangedDelegate)System.Delegate.Combine(this_TSC, value);
            }
            remove
            {
                this_TSC = (WavePatternGraphTimeScaleChangedDelegate)System.Delegate.Remove(this_TSC, value);
            }
        }

        public event WavePatternGraphReferencePivotMovedDelegate referencePivotMoved
        {
            add
            {
                this_ReferencePivotMoved = (WavePatternGraphReferencePivotMovedDelegate)System.Delegate.Combine(this_ReferencePivotMoved, value);
            }
            remove
            {
                this_ReferencePivotMoved = (WavePatternGraphReferencePivotMovedDelegate)System.Delegate.Remove(this_ReferencePivotMoved, value);
            }
        }

        /// <summary>
        /// Shows the port name set by setChNo; until then it holds the designer default text.
        /// </summary>
        public string Ch
        {
            get { return this.chNoLabel.Text; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// WavePatternEditor constructor for channels not selected
        /// </summary>
        /// <param name="wp"></param>
        /// <param name="isSingle"></param>
        public WavePatternEditors(WavePatternClass wp, bool isSingle)
        {
            // Must run before initialize, because initialize positions and may dispose chanNoPanel
            // and chNoLabel.
            InitializeComponent();
            this.wp = wp;
            this.initialize(null, wp, isSingle);
        }

        /// <summary>
        /// WavePatternEditor constructor for channels selected
        /// </summary>
        /// <param name="pa"></param>
        /// <param name="wp"></param>
        /// <param name="isSingle"></param>
        public WavePatternEditors(PortAddress pa, WavePatternClass wp, bool isSingle)
        {
            InitializeComponent();            
            this.initialize(pa, wp, isSingle);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the WavePatternEditors
        /// </summary>
        /// <param name="pa"> Port address</param>
        /// <param name="wp"> Wave Pattern Class</param>
        /// <param name="isSingle"> Is the Editors to be placed in single or multiple editor</param>
        public void initialize(PortAddress pa, WavePatternClass wp, bool isSingle)
        {            
            // For example, isSingle false gives 320 for the table and 320 + 70 + 16 = 406 for the
            // graph.
            int editorHeight = isSingle ? WavePatternEditors.SINGLE_EDITOR_HEIGHT : WavePatternEditors.MULTI_EDITOR_HEIGHT;
            
            this.wp = wp;
            this.ge = new WavePatternGraphEditor(wp, isSingle);
            this.Controls.Add(ge);
            // In single mode the graph fills the space left by the table; in multi mode it keeps a
            // fixed height and only stretches horizontally.
            if (isSingle)
            {
                ge.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
                ge.Dock = DockStyle.Fill;
            }
            else
            {
                ge.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            }
            // The start width before the channel panel is taken off; with the 64-wide panel the
            // multi-mode graph ends at 430 - 64 = 366.
            ge.Width = 430;
            ge.Height = editorHeight + ((isSingle == true) ? 0 : 70 + 16);  //add 16 for one time enter
            ge.BringToFront();

            // Both editors report selection through thisWavePatternEditorSelected, so a click in
            // either one selects this whole control.
            ge.wavePatternGraphEditorSelected +=new WavePatternGraphEditor.WavePatternGraphEditorSelectedDelegate(this.thisWavePatternEditorSelected);
            ge.referencePivotHasMoved += new WavePatternGraphEditor.ReferencePivotMovedDelegate(this.referencePivotHasMoved);
            ge.pivotChangeSelection += new WavePatternGraphEditor.PivotSelectedDelegate(pivotChangeSelection);
            
            this.te = new WavePatternTableEditor(wp);            
            te.wavePatternTableEditorSelected += new WavePatternTableEditor.WavePatternTableEditorSelectedDelegate(this.thisWavePatternEditorSelected);
            te.wavePatternTableRowSelected += new WavePatternTableEditor.wavePatternTableRowSelectedDelegate(this.thisWavePatternRowSelected);
            this.Controls.Add(te);
            te.Height = editorHeight;
            te.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right));
            // Docked to the right edge so the table keeps its own width and the graph takes the
            // rest.
            te.Dock = DockStyle.Right;
            te.BringToFront();
            te.setCaption(wp.Name);

            // Bringing the graph to the front again makes it dock last, so a Fill dock takes only
            // the space the right-docked table leaves.
            ge.BringToFront();

            // A port address means a channel is shown: the graph shifts right by the panel width
            // and the label is centred in the panel.
            if (pa != null)
            {
                setChNo(pa);
                ge.Location = new Point(this.chanNoPanel.Width, ge.Location.Y);
                ge.Width -= this.chanNoPanel.Width;
                // With the designer sizes (panel 64 wide, label 48 by 32, control 350 high) this
                // gives x = 32 - 24 = 8 and y = 175 - 16 = 159.
                chNoLabel.Location = new Point(this.chanNoPanel.Width / 2 - chNoLabel.Width / 2, this.Height / 2 - chNoLabel.Height / 2);
            }
            else
            {
                // Without a port, the channel panel is hidden and disposed, and the graph starts
                // at the left edge.
                this.chanNoPanel.Visible = false;
                this.chanNoPanel.Dispose();
                ge.Location = new Point(0, ge.Location.Y);
            }          
        }

        /// <summary>
        /// Clear all but not wavepattern and port name;
        /// </summary>
        public void clear()
        {
            // Resets the shared wave pattern, which both editors hold, rather than the controls
            // themselves.
            this.wp.clear();
            this.wp.initialize();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// A null address leaves the label with no text.
        /// </summary>
        private void setChNo(PortAddress addr)
        {
            if (addr != null)
            {
                chNoLabel.Text = addr.Name;
            }
            else
            {
                chNoLabel.Text = null;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the designer container only when called from Dispose; the base class then
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chanNoPanel = new System.Windows.Forms.Panel();
            this.chNoLabel = new System.Windows.Forms.Label();
            this.chanNoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chanNoPanel
            // 
            this.chanNoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chanNoPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.chanNoPanel.Controls.Add(this.chNoLabel);
            this.chanNoPanel.Location = new System.Drawing.Point(0, 0);
            this.chanNoPanel.Name = "chanNoPanel";
            this.chanNoPanel.Size = new System.Drawing.Size(64, 350);
            this.chanNoPanel.TabIndex = 0;
            // 
            // chNoLabel
            // 
            this.chNoLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.chNoLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chNoLabel.Location = new System.Drawing.Point(5, 159);
            this.chNoLabel.Name = "chNoLabel";
            this.chNoLabel.Size = new System.Drawing.Size(48, 32);
            this.chNoLabel.TabIndex = 0;
            this.chNoLabel.Text = "PG11";
            this.chNoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WavePatternEditors
            // 
            this.Controls.Add(this.chanNoPanel);
            this.Name = "WavePatternEditors";
            this.Size = new System.Drawing.Size(712, 350);
            this.Resize += new System.EventHandler(this.wavePatternEditors_Resize);
            this.chanNoPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Keeps the channel label centred vertically as the control's height changes.
        /// </summary>
        private void wavePatternEditors_Resize(object sender, System.EventArgs e)
        {
            chNoLabel.Location = new Point(this.chanNoPanel.Width / 2 - chNoLabel.Width / 2, this.Height / 2 - chNoLabel.Height / 2);
        }
     
        /// <summary>
        /// Shared handler for the graph and table selection events.
        /// </summary>
        private void thisWavePatternEditorSelected()
        {
            this.Selected = true;
        }

        private void thisWavePatternRowSelected()
        {
            // The table's selected row index is used to look up the matching pivot in the graph,
            // so both views show the same pivot.
            this.Ge.pivotSelected(this.Ge[this.Te.SelectedPivotIndex]);
        }

        /// <summary>
        /// Passes the new time range on to wavePatternTimeScaleChanged subscribers, with this
        /// control as the sender.
        /// </summary>
        private void thisTimeScaleHasChanged(Time minTime, Time maxTime)
        {
            if (this.this_TSC != null)
            {
                this.this_TSC(this, minTime, maxTime);
            }
        }

        //Handle the change of reference time pivot
        private void referencePivotHasMoved(Pivot t)
        {
	        // Re-raises the graph's moved reference pivot with this control as the sender, if
	        // anyone is subscribed.
	        if (this.this_ReferencePivotMoved != null)
            {
                this.this_ReferencePivotMoved(this, t);
            }
        }

        private void pivotChangeSelection(int index)
        {
            // Graph pivot selections reach the table only while this control is selected;
            // otherwise the table is synced when selection arrives.
            if (this.Selected)
            {
                this.te.setSelectedPivot(index);
            }
        }

        #endregion
    }
}
