/*
 * A Windows Forms control that draws a wave pattern as line segments between pivots and lets the
 * user edit it with the mouse. Each pivot in the WavePatternClass has a PivotGui at the same index
 * in pivotPanelList, and the control subscribes to the pattern's add, insert, move, delete and
 * clear events so the GUI list follows the model. User actions such as clicking a segment or
 * dragging a pivot or a red cursor call the pattern's insertPivot, movePivot or deletePivot rather
 * than editing the GUI list directly. Scale changes, resizes and model events all end in
 * RelocationPanelElements, which does nothing while the pattern has suspended refresh. Only the
 * two-argument constructor sets up the scale, the pivot list and the axes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class WavePatternGraphEditor : System.Windows.Forms.UserControl {
		#region Event declaration
		public delegate void WavePatternGraphEditorSelectedDelegate();
		/// <summary>
		/// Raised from the Selected setter only when the editor changes from unselected to
		/// selected.
		/// </summary>
		public event WavePatternGraphEditorSelectedDelegate wavePatternGraphEditorSelected;

		public delegate void PivotSelectedDelegate(int index);
		/// <summary>
		/// Raised by assureSingleSelection with the index of the pivot it marks selected, which
		/// happens only while the editor itself is selected.
		/// </summary>
		public event PivotSelectedDelegate pivotChangeSelection;

		public delegate void PivotAddEnableDelegate(bool enable);
		/// <summary>
		/// Raised by pivotSelected with the result of wavePattern.enableAdd for the newly selected
		/// index.
		/// </summary>
		public event PivotAddEnableDelegate pivotAddEnable;

		/// <summary>
		/// The event carries a Pivot converted from the GUI's pixel point through the scale, not
		/// the point itself.
		/// </summary>
		public delegate void ReferencePivotMovedDelegate(Pivot t);
		/// <summary>
		/// This event is triggered when the user has moved the  reference pivot. 
		/// </summary>
		public event ReferencePivotMovedDelegate referencePivotHasMoved;

		#endregion

		private RefPoint refP;
		public RefPoint RefP {
			get {
				return this.refP;
			}
			// Each assignment rewrites the Reference flag on every PivotGui, so refP.Index must be
			// a valid index into pivotPanelList when IsRefWavePattern is true. When it is false,
			// every flag is cleared.
			set {
				this.refP = value;

				if (refP.IsRefWavePattern) {
					// set reference pivot for a wavepattern
					this[this.refP.Index].Reference = true;
					// set other pivots on the wavepat not to be reference pivots
					for (int i = 0 ; i < this.pivotPanelList.Count ; i++) {
						if (i != this.refP.Index) {
                            this[i].Reference = false;     
						}
					}	
				}
				else { // no pivot should be a reference pivot
					for (int i = 0 ; i < this.pivotPanelList.Count ; i++) {
						this[i].Reference = false;
					}	
				}
			}

		}
		/// <summary>
		/// sets reference cursor location based on Pivot parameter.
		/// </summary>
		/// <param name="p">Pivot p</param>
		public void setRefCursorLocation(Pivot p) {
			// Centres the cursor panel on the pivot's x position. This also updates RefP.P, which
			// RelocationPanelElements reads later, but it leaves the Reference flags on the pivot
			// GUIs unchanged.
			this.refCursor.Location = new Point(this.scale.timeToX(p.Time)-this.refCursor.Width/2,0);
			this.RefP.P = p;
		}



		#region field and property declaration
		/// <summary>
		/// This field indicates whether or not this pivot editor instance is selected by user
		/// </summary>
		private bool selected;
		public bool Selected {
			get {
				return selected;
			}
			// The setter only acts when the value actually changes. The field is stored before
			// RelocationPanelElements runs because that method reads Selected to decide whether to
			// show the cursors.
			set {
				// set or unset according to param 'value'
				if (this.selected != value) {
					if (value) { //selected
						this.graphPane.BackColor = Color.LightYellow;
						// If no PivotGui is selected yet, SelectedPivotIndex falls back to the
						// last one, so selecting the editor highlights the last pivot.
						this[SelectedPivotIndex].Selected = true;
						this.verticalCursor.Visible = true;
						this.horizontalCursor.Visible = true;
						if (wavePatternGraphEditorSelected != null)
							wavePatternGraphEditorSelected();
					}
					else { //unselected
						this.graphPane.BackColor = SystemColors.ControlLightLight;
						this[SelectedPivotIndex].Selected = false;
						this.verticalCursor.Visible = false;
						this.horizontalCursor.Visible = false;
					}
					this.selected = value;
					this.RelocationPanelElements();
				}

			}
		}


		/// <summary>
		/// Returns the index of the first selected PivotGui, or the last index when none is
		/// selected. For example, with three pivots and none selected, the result is 2. With an
		/// empty list it returns -1.
		/// </summary>
		public int SelectedPivotIndex {
			get {
				int i = 0;
				for (i = 0 ; i < this.pivotPanelList.Count ; i++) {
					if (this[i].Selected == true) {
						return i;
					}
				}
				return this.pivotPanelList.Count-1;
			}
		}
		/// <summary>
		/// This property is the graph scale of this instance of the WavePatternEditor
		/// </summary>
		private Scaler scale;
		public Scaler GraphScale { 
			get { 
				return scale;
			} 
		}

		/// <summary>
		/// This field holds a ArrayList of PivotPanels representing the graphical counterpart of this pattern. With the length equal to WavePattern.Length + 1
		/// </summary>
		private ArrayList pivotPanelList;

		/// <summary>
		/// This property lets user retrieve the PivotGui with specific index uniformly.		
		/// </summary>
		public PivotGui this[int index] {
			get { 
				// The cast assumes every entry is a PivotGui. An out-of-range index throws in the
				// same way ArrayList does.
				return (PivotGui) pivotPanelList[index];
			}
		}
		#endregion
		public PivotGui GetPivotGui(int index) {
			return (PivotGui) pivotPanelList[index];
		}

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// This is false between the pattern's refreshSuspended and refreshResumed events. During
		/// that time RelocationPanelElements returns at once and pivotAdded skips rescaling.
		/// </summary>
		private bool enableRefresh;

		private WavePatternClass wavePattern;
		public WavePatternGraphEditor() {
			InitializeComponent();
		}

		/// <summary>
		/// The field refP is assigned directly instead of through RefP because the setter would
		/// index pivotPanelList, which does not exist yet. This also requires wp to hold at least
		/// one pivot. The scale must be created before initialize, because createPivotGui maps
		/// pivots through it.
		/// </summary>
		public WavePatternGraphEditor(WavePatternClass wp, bool timeAxisVisible): this() {
			this.refP = new RefPoint(0,false,wp[0]);

			this.scale = new Scaler(graphPane);
			scale.levelScaleChanged += new Scaler.LevelScaleChangedHandler(this.scaleChanged);
			scale.timeScaleChanged += new Scaler.TimeScaleChangedHandler(timeScaleChanged);
			this.horizontalCursor.Width = this.graphPane.Width;
			this.verticalCursor.Height = this.graphPane.Height;
			this.refCursor.Height = this.graphPane.Height;

			this.graphPane.BringToFront();
			this.pivotPanelList = new ArrayList();
			// Both axis panels wrap the designer-made axis controls and share this editor's scale.
			this.timeAxisPane = new TimeAxisPanel(patternEditorTimeAxis, scale, patternEditorTimeAxis.TimeLabel, patternEditorTimeAxis.MinTextBox, patternEditorTimeAxis.MaxTextBox);
			this.levelAxisPane = new LevelAxisPanel(patternEditorLevelAxis, scale, patternEditorLevelAxis.LevelLabel, patternEditorLevelAxis.MinTextBox, patternEditorLevelAxis.MaxTextBox);
			this.graphPane.Resize += new EventHandler(this.graphPane_Resize);
			this.enableRefresh = true;
			
			this.wavePattern = wp;
			wavePattern.pivotAdded += new WavePatternClass.PivotAddedHandler(this.pivotAdded);
			wavePattern.pivotInserted += new WavePatternClass.PivotInsertedHandler(this.pivotInserted);
			wavePattern.pivotMoved += new WavePatternClass.PivotMovedHandler(this.pivotMovedByCursor);
			wavePattern.pivotDeleted += new WavePatternClass.PivotDeletedHandler(this.pivotDeleted);
			wavePattern.pivotClear += new WavePatternClass.PivotClearHandler(this.pivotClear);
			wavePattern.refreshSuspended += new EventHandler(this.refreshSuspended);
			wavePattern.refreshResumed += new EventHandler(this.refreshResumed);
			this.initialize();
			this.RelocationPanelElements();
		}

		/// <summary>
		/// Builds one PivotGui per pivot in pattern order so list indices match pattern indices,
		/// then fits the voltage range. The editor is still unselected here, so every new PivotGui
		/// is left deselected.
		/// </summary>
		private void initialize() {
			for (int i = 0 ; i < wavePattern.Count ; i++) {
				this.createPivotGui(i,wavePattern[i]);
			}
			scale.setMinAndMaxVoltage(this.wavePattern.getMinVoltage(),this.wavePattern.getMaxVoltage());
		}

		/// <summary>
		/// Places the label 10 pixels to the right of the point unless a 140-pixel label would run
		/// past the pane. In that case it goes 150 pixels to the left. For example, with a pane
		/// width of 528 and p.X of 400, 550 is not less than 528, so x is 250. The label is always
		/// placed 10 pixels below the point.
		/// </summary>
		private PointF calculateLabelPosition(Point p) {
			float x;
			if (p.X+10+140 < this.graphPane.Width) {
				x = p.X+10 ;
			}
			else {
				x = p.X-140-10;
			}

			float y;
			y = p.Y+10;
			return new PointF(x,y);
		}

		private void RelocationPanelElements() {

			if (!this.enableRefresh) {
				return;
			}
			this.graphPane.SuspendLayout();
			// The crosshair is hidden for pivot 0 and whenever the editor is unselected.
			if (this.Selected && this.SelectedPivotIndex > 0) { // don't draw the crosssection if the selected pivot is the 0th
				Point p = scale.pivotToPoint(wavePattern[SelectedPivotIndex]);
				// On a flat segment, where the level equals the previous pivot's level, the
				// horizontal cursor starts at the pivot's x. Otherwise it starts at the left edge
				// of the pane.
				if (wavePattern[SelectedPivotIndex].Level == wavePattern[SelectedPivotIndex-1].Level) {
					//draw cursor by the level of the pivot handle
					this.horizontalCursor.Location = 
						new Point(p.X, p.Y-horizontalCursor.Height/2);

				}
				else {
					this.horizontalCursor.Location = 
						new Point(0, p.Y-horizontalCursor.Height/2);

				}
				this.verticalCursor.Location = 
					new Point(p.X-verticalCursor.Width/2, 0);
				this.horizontalCursor.Visible = true;
				this.verticalCursor.Visible = true;
				
			}
			else {
				this.horizontalCursor.Visible = false;
				this.verticalCursor.Visible = false;
			}
			
			// Update Reference cursor location;
			Point pt = scale.pivotToPoint(this.RefP.P);
			refCursor.Location = new Point(pt.X - refCursor.Width/2, 0);


			//update pivot location
			for (int i = 0 ; i < wavePattern.Count && i < this.pivotPanelList.Count; i++) {
				// Pivots whose time falls outside the scale's time range are hidden instead of
				// being placed off the pane.
				if (this.scale.TimeMin <= wavePattern[i].Time && wavePattern[i].Time <= this.scale.TimeMax) {
					this[i].Visible = true;
					this[i].Location = scale.pivotToPoint(wavePattern[i]);
				}
				else {
					(this[i]).Visible = false;
				}
			}

			this.graphPane.ResumeLayout();
			this.graphPane.Refresh();
			// The time axis is repainted only when the graph pane has a non-zero width.
			if (graphPane.Width != 0) {
				this.timeAxisPane.Refresh();
			}
		}

		/// <summary>
		/// Disposes the PivotGui controls from last to first and then empties the list. It does not
		/// reset refP and does not redraw.
		/// </summary>
		private void pivotClear() {
			// Remove all graphical representation of the pivots
			for (int i = this.pivotPanelList.Count - 1 ; i >= 0 ; i--) {
				((PivotGui)(this.pivotPanelList[i])).Dispose();
			}
			this.pivotPanelList.Clear();
		}

		/// <summary>
		/// Inserting at index shifts later PivotGui objects one place to the right, which keeps
		/// them aligned with the pattern after an insertion. The new PivotGui becomes the only
		/// selected one if the editor is selected; otherwise all are deselected.
		/// </summary>
		private void createPivotGui(int index, Pivot p) {
			Point newPivotPoint = scale.pivotToPoint(p);
			PivotGui newPivot = new PivotGui(graphPane,newPivotPoint);
			newPivot.thisPivotMoved += new PivotGui.PivotMovedHandler(pivotMoved);
			newPivot.thisPivotSelected += new PivotGui.PivotSelectedHandler(this.pivotSelected);
			newPivot.referencePivotMoved += new PivotGui.ReferencePivotMovedHandler(referencePivotMoved);
			this.pivotPanelList.Insert(index,newPivot);
			this.assureSingleSelection(newPivot);
		}

		private void pivotAdded(Pivot p) {
			// The new pivot is taken to be the last one in the pattern, so its PivotGui goes at
			// wavePattern.Count-1.
			createPivotGui(wavePattern.Count-1, p);
			if (enableRefresh) {
					scale.setMinAndMaxVoltage(wavePattern.getMinVoltage(),wavePattern.getMaxVoltage());
					RelocationPanelElements();
				}
		}

		private void refreshSuspended(Object sender, EventArgs e) {
			enableRefresh = false;
		}

		private void refreshResumed(Object sender, EventArgs e) {
			enableRefresh = true;
			scale.setMinAndMaxVoltage(wavePattern.getMinVoltage(),wavePattern.getMaxVoltage());
			RelocationPanelElements();
		}

		/// <summary>
		/// The new PivotGui is created before the editor is selected, so whether it ends up
		/// selected depends on the editor's state before the insertion. Rescaling here runs even
		/// during a suspended refresh, but the redraw still returns early in that case.
		/// </summary>
		private void pivotInserted(Pivot p, int index) {
			createPivotGui(index,p);
			this.Selected = true;
			scale.setMinAndMaxVoltage(wavePattern.getMinVoltage(),wavePattern.getMaxVoltage());
			RelocationPanelElements();
		}

		private void pivotDeleted(int index) {
			PivotGui pg;
			// Select Next Pivot after removal
			if (index != wavePattern.Count) {
				this[index+1].Selected = true;
				pg = this[index + 1];
			}
				// Select position before, last Pivot Point in case the item is the last one
			else { 
				this[index-1].Selected = true;
				pg = this[index-1];
			}
			// Remove From the Structures, Refresh
			((PivotGui)(this.pivotPanelList[index])).Dispose();
			this.pivotPanelList.RemoveAt(index);
			this.assureSingleSelection(pg);
			scale.setMinAndMaxVoltage(wavePattern.getMinVoltage(),wavePattern.getMaxVoltage());
			RelocationPanelElements();			
		}

		/// <summary>
		/// Finds the dragged PivotGui's index by scanning the list. The move goes to the pattern
		/// only if the new point passes the pattern's boundary check for that index.
		/// </summary>
		private void pivotMoved(PivotGui pg, System.Drawing.Point newp) {
			for (int i = 0 ; i < this.pivotPanelList.Count ; i++) {
				if (this[i].Equals(pg)) {
					// INDEX [I] SHOULD EQUAL FOR VALUE [WAVEPATTERN INDEX]
					if (this.withInBoundary(newp, i)) {
						wavePattern.movePivot(i,scale.pointToPivot(newp));	
						scale.setMinAndMaxVoltage(wavePattern.getMinVoltage(),wavePattern.getMaxVoltage());
						RelocationPanelElements();
					}
				}
			}
		}
		/// <summary>
		/// Besides refitting the voltage range, this sets the end of the time axis to the last
		/// pivot's time, so the axis follows the final pivot.
		/// </summary>
		private void pivotMovedByCursor(Pivot newp, int index) {
			scale.setMinAndMaxVoltage(wavePattern.getMinVoltage(),wavePattern.getMaxVoltage());
			scale.setMaxTime(wavePattern[wavePattern.Count-1].Time);
			RelocationPanelElements();
		}


		/// <summary>
		/// The editor is selected first because assureSingleSelection selects a PivotGui only while
		/// the editor is selected. SelectedPivotIndex then returns the clicked pivot's index.
		/// </summary>
		public void pivotSelected(PivotGui pg) {
			this.Selected = true;
			this.assureSingleSelection(pg);
			bool addEnable = true;
			int i = SelectedPivotIndex;
			if (wavePattern.enableAdd(i))
				addEnable = true;
			else
				addEnable = false;
			if (pivotAddEnable != null) {
				pivotAddEnable(addEnable);
			}
			wavePattern.Selected(i);
			RelocationPanelElements();
		}

		private void scaleChanged() {
			RelocationPanelElements();

		}
		/// <summary>
		/// Every other PivotGui is deselected. If the editor is unselected, pg is deselected as
		/// well and no pivotChangeSelection event is raised.
		/// </summary>
		private void assureSingleSelection(PivotGui pg) {
			for (int i = 0 ; i < this.pivotPanelList.Count ; i++) {
				if (this[i].Equals(pg) && this.Selected) {
					this[i].Selected = true;
					if (pivotChangeSelection != null)
						pivotChangeSelection(i);
				}
				else {
					this[i].Selected = false;
				}
			}
		}

		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private System.Windows.Forms.Panel graphicalEditorPane;
		private BufferedPanel graphPane;
		private BufferedPanel verticalCursor;
		private BufferedPanel horizontalCursor;
		private System.Windows.Forms.ImageList images;
		private TimeAxisPanel timeAxisPane;
		private LevelAxisPanel levelAxisPane;
		private System.Windows.Forms.Panel refCursor;
		private WavePatternTimeAxis patternEditorTimeAxis;
		private WavePatternLevelAxis patternEditorLevelAxis;

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WavePatternGraphEditor));
			this.graphicalEditorPane = new System.Windows.Forms.Panel();
			this.graphPane = new BufferedPanel();
			this.refCursor = new BufferedPanel();
			this.verticalCursor = new BufferedPanel();
			this.horizontalCursor = new BufferedPanel();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.patternEditorTimeAxis = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.WavePatternTimeAxis();
			this.patternEditorLevelAxis = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.WavePatternLevelAxis();
			this.graphicalEditorPane.SuspendLayout();
			this.graphPane.SuspendLayout();
			this.SuspendLayout();
			// 
			// graphicalEditorPane
			// 
			this.graphicalEditorPane.Controls.Add(this.patternEditorLevelAxis);
			this.graphicalEditorPane.Controls.Add(this.graphPane);
			this.graphicalEditorPane.Dock = System.Windows.Forms.DockStyle.Top;
			this.graphicalEditorPane.Location = new System.Drawing.Point(0, 0);
			this.graphicalEditorPane.Name = "graphicalEditorPane";
			this.graphicalEditorPane.Size = new System.Drawing.Size(600, 320);
			this.graphicalEditorPane.TabIndex = 5;
			// 
			// graphPane
			// 
			this.graphPane.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.graphPane.BackColor = System.Drawing.SystemColors.Window;
			this.graphPane.Controls.Add(this.refCursor);
			this.graphPane.Controls.Add(this.verticalCursor);
			this.graphPane.Controls.Add(this.horizontalCursor);
			this.graphPane.Location = new System.Drawing.Point(72, 0);
			this.graphPane.Name = "graphPane";
			this.graphPane.Size = new System.Drawing.Size(528, 320);
			this.graphPane.TabIndex = 4;
			this.graphPane.Paint += new System.Windows.Forms.PaintEventHandler(this.graphPane_Paint);
			this.graphPane.MouseMove += new System.Windows.Forms.MouseEventHandler(this.graphPane_MouseMove);
			this.graphPane.MouseDown += new System.Windows.Forms.MouseEventHandler(this.graphPane_MouseDown);
			// 
			// refCursor
			// 
			this.refCursor.BackColor = System.Drawing.Color.Transparent;
			this.refCursor.Cursor = System.Windows.Forms.Cursors.Default;
			this.refCursor.Location = new System.Drawing.Point(56, 48);
			this.refCursor.Name = "refCursor";
			this.refCursor.Size = new System.Drawing.Size(9, 232);
			this.refCursor.TabIndex = 4;
			this.refCursor.Paint += new System.Windows.Forms.PaintEventHandler(this.refCursor_Paint);
			// 
			// verticalCursor
			// 
			this.verticalCursor.BackColor = System.Drawing.Color.Transparent;
			this.verticalCursor.Cursor = System.Windows.Forms.Cursors.SizeWE;
			this.verticalCursor.Location = new System.Drawing.Point(192, 56);
			this.verticalCursor.Name = "verticalCursor";
			this.verticalCursor.Size = new System.Drawing.Size(9, 232);
			this.verticalCursor.TabIndex = 2;
			this.verticalCursor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.verticalCursor_MouseUp);
			this.verticalCursor.Paint += new System.Windows.Forms.PaintEventHandler(this.verticalCursor_Paint);
			this.verticalCursor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.verticalCursor_MouseMove);
			this.verticalCursor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.verticalCursor_MouseDown);
			// 
			// horizontalCursor
			// 
			this.horizontalCursor.BackColor = System.Drawing.Color.Transparent;
			this.horizontalCursor.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this.horizontalCursor.Location = new System.Drawing.Point(184, 152);
			this.horizontalCursor.Name = "horizontalCursor";
			this.horizontalCursor.Size = new System.Drawing.Size(232, 9);
			this.horizontalCursor.TabIndex = 3;
			this.horizontalCursor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.horizontalCursor_MouseUp);
			this.horizontalCursor.Paint += new System.Windows.Forms.PaintEventHandler(this.horizontalCursor_Paint);
			this.horizontalCursor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.horizontalCursor_MouseMove);
			this.horizontalCursor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.horizontalCursor_MouseDown);
			// 
			// images
			// 
			this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// patternEditorTimeAxis
			// 
			this.patternEditorTimeAxis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.patternEditorTimeAxis.BackColor = System.Drawing.SystemColors.Window;
			this.patternEditorTimeAxis.Location = new System.Drawing.Point(72, 320);
			this.patternEditorTimeAxis.Name = "patternEditorTimeAxis";
			this.patternEditorTimeAxis.Size = new System.Drawing.Size(520, 64);
			this.patternEditorTimeAxis.TabIndex = 6;
			// 
			// patternEditorLevelAxis
			// 
			this.patternEditorLevelAxis.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.patternEditorLevelAxis.BackColor = System.Drawing.SystemColors.Window;
			this.patternEditorLevelAxis.Location = new System.Drawing.Point(0, 0);
			this.patternEditorLevelAxis.Name = "patternEditorLevelAxis";
			this.patternEditorLevelAxis.Size = new System.Drawing.Size(72, 320);
			this.patternEditorLevelAxis.TabIndex = 5;
			// 
			// WavePatternGraphEditor
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.patternEditorTimeAxis);
			this.Controls.Add(this.graphicalEditorPane);
			this.Name = "WavePatternGraphEditor";
			this.Size = new System.Drawing.Size(600, 384);
			this.Resize += new System.EventHandler(this.wavePatternGraphEditor_Resize);
			this.graphicalEditorPane.ResumeLayout(false);
			this.graphPane.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Drawing operations
		/// <summary>
		/// Drawing order matters: the disabled-span shading goes underneath, then the grid, then
		/// the segments, and finally the coordinate label.
		/// </summary>
		private void graphPane_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			Graphics g = e.Graphics;
			drawPulseSwitch(g);
			drawScale(g);
			drawSegments(g);
			if (this.Selected ) {
				this.drawPosition(g);
			}
		}

		private void drawPosition(Graphics g) {
			// Nothing is drawn for pivot 0 or while the model and GUI counts differ. With the
			// "0.000E0" format, a time of 0.0015 prints as 1.500E-3.
			if (this.SelectedPivotIndex > 0 && wavePattern.Count == this.pivotPanelList.Count) {
				Brush brush = new SolidBrush(Color.Black);
				Font font = new Font("Tahoma",9);
				PointF p = calculateLabelPosition(scale.pivotToPoint(wavePattern[this.SelectedPivotIndex]));
				g.DrawString("( " + wavePattern[this.SelectedPivotIndex].Time.T.ToString("0.000E0") + ", " + wavePattern[this.SelectedPivotIndex].Level.L.ToString("0.000E0") + " )",
					font,brush,p);
				font.Dispose();
				brush.Dispose();
			}
		}

		private void drawSegments(Graphics g) {
			Pen linePen = (Pen)Pens.Black.Clone();
			linePen.Width = 2;
			// Draws Count-1 segments between consecutive pivots, so nothing is drawn when there
			// are fewer than two pivots.
			for (int i = 0; i < wavePattern.Count-1;i++) {
				g.DrawLine(linePen,scale.pivotToPoint(wavePattern[i]),scale.pivotToPoint(wavePattern[i+1]));
			}
			linePen.Dispose();
		}

		/// <summary>
		/// Vertical grid lines fall at multiples of MajorTimeDelta starting from 0. Horizontal
		/// lines start at MajorLevelOrig and step by MajorLevelDelta. Each loop ends only when a
		/// value exceeds the maximum, so both deltas must be positive. Lines at exactly zero are
		/// drawn 2 pixels wide.
		/// </summary>
		private void drawScale(Graphics g) {
			if (wavePattern.Count <= 0) {
				return;
			}
			Pen scalePen = (Pen)Pens.DarkGray.Clone();

			// draw vertical scale
			for(int i=0; true; i++) {
				Time time = new Time(scale.MajorTimeDelta*i);
				if (time > scale.TimeMax) {
					break;
				}
				// The rounded value is used for the line's position, but the zero test uses the
				// unrounded value.
				Time newTime = new Time(time.Round());
				int x = scale.timeToX(newTime);
				if (time == 0) {
					scalePen.Width = 2.0f;
				}else {
					scalePen.Width = 1.0f;
				}
				g.DrawLine(scalePen,x,0,x,this.graphPane.Height);
			}
			// draw horizontal scale
			for (int i=0; true; i++) {
				Voltage voltage = new Voltage(scale.MajorLevelOrig+scale.MajorLevelDelta*i);
				if (voltage > scale.LevelMax) {
					break;
				}		
				Voltage newVoltage = new Voltage(voltage.Round());
				int y = scale.levelToY(newVoltage);
				if (voltage == 0) {
					scalePen.Width = 2.0f;
				}else {
					scalePen.Width = 1.0f;
				}
				g.DrawLine(scalePen,0,y,this.graphPane.Width,y);
			}
			scalePen.Dispose();
		}

		private void drawPulseSwitch(Graphics g) {
			// this method draws pulse_on pulse_off switch by
			// locating two neighboring pivots with their Boolean value differ from each other
			int offIndex = -1;
			int onIndex = -1;
			// A disabled pivot that is not the last one opens a span, and the next enabled pivot
			// or the last pivot closes it. For example, with Enabled flags T, F, F, T, T, the span
			// runs from pivot 1 to pivot 3 and is shaded gray across the full pane height.
			for (int i = 0 ; i < wavePattern.Count ; i++) {
				if (offIndex == -1) {
					if (wavePattern[i].Enabled == false && i != wavePattern.Count-1)
						offIndex = i;
				}
				else {
					if (wavePattern[i].Enabled == true || i == wavePattern.Count-1) {
						onIndex = i;
					}
				}
				if (offIndex != -1 && onIndex != -1) {
					int x1,x2;
					x1 = scale.pivotToPoint(wavePattern[offIndex]).X;
					x2 = scale.pivotToPoint(wavePattern[onIndex]).X;
					offIndex = -1;
					onIndex = -1;
					g.FillRectangle(
						Brushes.LightGray,
						x1,0,
						x2-x1,this.graphPane.Height
						);
				}
			}			
		}

		private void graphPane_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			Point p = new Point(e.X,e.Y);
			// A click near a segment that has room inserts a pivot through the pattern. Any other
			// click only selects the editor.
			if (onSegment(p) && enableAddPivot(this.scale.pointToPivot(p))) {
				wavePattern.insertPivot(scale.pointToPivot(p));
			}
			else {
				this.Selected = true;
			}
		}

		private void graphPane_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			Point p = new Point(e.X,e.Y);
			// The cross cursor signals that a click here would insert a pivot, using the same test
			// as MouseDown.
			if (onSegment(p) && enableAddPivot(this.scale.pointToPivot(p))) {
				this.Cursor = Cursors.Cross;
			}
			else {
				this.Cursor = Cursors.Default;
			}
		}

		private bool enableAddPivot(Pivot p) {
			// checks if the coordinate between pivots are long to have another pivot in between
			for(int i = 0; i < wavePattern.Count;i++) {
				if (wavePattern[i].Time > p.Time) {
					if (wavePattern[i].Time-wavePattern[i-1].Time < 2.0 * Time.TIME_RESOLUTION) {
						return false;
					}
					else { 
						return true;
					}
				}
			}
			return false;
		}

		private bool withInBoundary(Point p, int index) {
			return wavePattern.withInBoundary(scale.pointToPivot(p),index);
		}

		private bool onSegment(System.Drawing.Point p) {
			int i;
			int x = p.X;
			int y = graphPane.Height-p.Y;

			// Finds the first PivotGui to the right of the click; the click lies between PivotGui
			// i-1 and i. Clicks before the first pivot or past the last are rejected.
			for (i = 0 ; i < pivotPanelList.Count ; i++) {
				if (this[i].Location.X > p.X) {
					break;
				}
			}
			if (i == 0 || i >= pivotPanelList.Count) {
				return false; // For now, inserting pivot on the extreme dots are prohibitted.
			}

			double x1 = (double)this[i-1].Location.X;
			double y1 = (double)(graphPane.Height-this[i-1].Location.Y);
			double x2 = (double)this[i].Location.X;
			double y2 = (double)(graphPane.Height-this[i].Location.Y);
			
			if(x2 == x1 && y1 == y2) {
				return false;
			}
			// Shallow segments interpolate y from x, and steep ones interpolate x from y. In the
			// steep branch y2-y1 is non-zero because its absolute value is at least x2-x1. For
			// example, on a segment from (0,0) to (100,50), a click at x=40 gives t=20, and it
			// counts as a hit if y is within 10 pixels of that.
			if(x2-x1 > Math.Abs(y2-y1)) {
				double k1 = (y2-y1)/(x2-x1);
				int t = (int)((((double)x)-x1)/*cast to double to prevent overflow*/*k1 + y1);
				//If there is a point on the segment, return true
				return (Math.Abs(t-y) < 10);
			}else {
				double k2 = (x2-x1)/(y2-y1);
				int t = (int)((((double)y)-y1)/*cast to double to prevent overflow*/*k2 + x1);
				//If there is a point on the segment, return true
				return (Math.Abs(t-x) < 10);
			}
		}

		/// <summary>
		/// Paints a green dotted line down the middle of the reference cursor panel.
		/// </summary>
		private void refCursor_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			Graphics g = e.Graphics;
			Pen refLinePen = (Pen)Pens.Green.Clone();
			refLinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			g.DrawLine(refLinePen,
				this.refCursor.Width/2, 0,
				this.refCursor.Width/2, this.refCursor.Height);			
			refLinePen.Dispose();
		}
		private void verticalCursor_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			Graphics g = e.Graphics;
			Pen linePen = (Pen)Pens.Red.Clone();
			linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			g.DrawLine(linePen,
				this.verticalCursor.Width/2, 0,
				this.verticalCursor.Width/2, this.verticalCursor.Height);
			linePen.Dispose();
		}

		private void horizontalCursor_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			Graphics g = e.Graphics;
			Pen linePen = (Pen)Pens.Red.Clone();
			linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			g.DrawLine(linePen,
				0, this.horizontalCursor.Height/2,
				this.horizontalCursor.Width, this.horizontalCursor.Height/2);
			linePen.Dispose();
		
		}


		#endregion

		#region vertical cursor dragging operation
		/// <summary>
		/// These flags are set by MouseDown and cleared by MouseUp on each cursor panel. MouseMove
		/// does nothing while its flag is false.
		/// </summary>
		private bool VertDragging = false;
		private bool HorizDragging = false;

		private void verticalCursor_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (!VertDragging) {
				return;
			}
			// The screen position is converted to graphPane coordinates because the event's
			// coordinates are relative to the small cursor panel, not to the pane the scale maps.
			Point p = this.graphPane.PointToClient(Control.MousePosition);
			Time time = scale.xToTime(p.X);
			if (withInBoundary(p,SelectedPivotIndex)) {
				wavePattern.movePivot(SelectedPivotIndex, time);
			}
		}

		private void verticalCursor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			VertDragging = true;
		}

		private void verticalCursor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			VertDragging = false;
		}
		#endregion

		#region horizontal cursor dragging 
		private void horizontalCursor_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (!HorizDragging) {
				return;
			}
			// Converts the pointer's y to a level and moves the selected pivot's level through the
			// pattern.
			Point p = this.graphPane.PointToClient(Control.MousePosition);
			Voltage l = scale.yToLevel(p.Y);
			wavePattern.movePivot(SelectedPivotIndex, l);
		}

		private void horizontalCursor_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			HorizDragging = true;
		}

		private void horizontalCursor_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			HorizDragging = false;
		}

		#endregion

		private void wavePatternGraphEditor_Resize(object sender, System.EventArgs e) {
			// The integer division happens first. For example, with a height of 384, 384/7 is 54,
			// so the upper pane gets 324 pixels.
			this.graphicalEditorPane.Size = new Size(this.Width,(this.Height/7*6));
			this.graphPane_Resize(sender, e);
		}

		private void graphPane_Resize(object sender, System.EventArgs e) {
			// Places the time axis under the graph pane and right of the level axis, gives it the
			// remaining height, and stretches the cursors to the pane's size.
			this.timeAxisPane.Location = new Point(this.patternEditorLevelAxis.Width,this.graphPane.Height);
			this.timeAxisPane.Size = new Size(this.graphPane.Width,this.Height-this.graphicalEditorPane.Height);
			this.horizontalCursor.Width = this.graphPane.Width;
			this.verticalCursor.Height = this.graphPane.Height;
			this.refCursor.Height = this.graphPane.Height;
 
			this.RelocationPanelElements();
		}

		public void addPivot() {
			// Calculate middle point between two pivots.
			Pivot pivot = wavePattern[this.SelectedPivotIndex];
			Pivot prev = wavePattern[this.SelectedPivotIndex-1];
			// Creates a pivot midway between the selected pivot and the one before it, so
			// SelectedPivotIndex must be at least 1. For example, levels 1 and 3 with times 0 and
			// 2e-6 give level 2 at time 1e-6.
			Pivot newPivot = new Pivot((pivot.Level+prev.Level)* 0.5,(pivot.Time+prev.Time)*0.5,true);
			wavePattern.insertPivot(newPivot);
		}

		public void deletePivot() {
			// Only the pattern is changed here; the PivotGui is removed in pivotDeleted when the
			// pattern raises that event.
			wavePattern.deletePivot(SelectedPivotIndex);
		}


		public void sameAsLeftPivot() {
			// Copies the previous pivot's level onto the selected pivot, so the selected index
			// must be at least 1.
			wavePattern.movePivot(SelectedPivotIndex,wavePattern[SelectedPivotIndex-1].Level);
		}



		private void timeScaleChanged() {
			this.RelocationPanelElements();
		}

		private void referencePivotMoved(Point pt) {
			if (referencePivotHasMoved != null) {
				// Only forwards the converted pivot; RefP and the reference cursor are left for
				// the event's subscribers to update.
				referencePivotHasMoved(this.scale.pointToPivot(pt));
			}
		}
	}
}
