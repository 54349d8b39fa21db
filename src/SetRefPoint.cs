/*
 * A Windows Forms control that lets the user pick a reference channel and point, then shows and
 * edits the time and level differences between that reference and the selected pivot. A list of
 * WavePatternGuiCell items, shared with the caller, feeds it: the channel combo lists their Pa
 * names and the point combo lists positions in the chosen cell's Wp. initialize must run after
 * construction, since it fills the combos and subscribes to every Wp's pivot events so the delta
 * boxes stay current. Combo changes raise referencePointChanged. The first displayed cell's scaler
 * becomes the base whose time range is copied to every cell.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class SetRefPoint : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox channelComboBox;
		private System.Windows.Forms.ComboBox refPointNoComboBox;
		private System.Windows.Forms.Label DeltaTLabel;
		private System.Windows.Forms.Label DeltaVLabel;
		private System.Windows.Forms.Label refChLabel;
		private System.Windows.Forms.Label refPtLabel;
		private System.Windows.Forms.TextBox deltaTTextBox;
		private System.Windows.Forms.TextBox deltaVTextBox;

		/// <summary>
		/// Name of the channel last chosen; Refresh uses it to restore that choice after rebuilding
		/// the list.
		/// </summary>
		private string channelName;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private WavePatternTimeAxis wavePatternTimeAxis;
		/// <summary>
		/// The constructor replaces this with the caller's list object, so Add and the caller see
		/// the same items.
		/// </summary>
		private System.Collections.ArrayList wavePatternInfoArray = new ArrayList();

		/// <summary>
		/// Time scale that every other cell follows; the TimeAxisPanel below wraps it once created.
		/// </summary>
		private Scaler baseScaler;
		private TimeAxisPanel timeAxisPanel;
		private ResourceManager resources;

		/// <summary>
		/// The list needs at least one cell, because the first cell's name seeds channelName; an
		/// empty list makes the ArrayList indexer throw.
		/// </summary>
		public SetRefPoint(ArrayList wavePatternInfoArray)
		{
			// この呼び出しはデザイナ で必要です。
			InitializeComponent();

			this.wavePatternInfoArray = wavePatternInfoArray;
			padding = false;
			baseScaler = null;
			timeAxisPanel = null;
			channelName = this[0].Pa.Name;
			resources = new ResourceManager(typeof(SetRefPoint));

		}
		/// <summary>
		/// Run once after construction: each call appends every channel name again and subscribes
		/// every handler again. With an empty list only the channel loop runs.
		/// </summary>
		public void initialize()
		{
			deltaTTextBox.AcceptsTab = true;
			deltaVTextBox.AcceptsTab = true;

			for( int i = 0; i < wavePatternInfoArray.Count; i++)
			{
				channelComboBox.Items.Add( this[i].Pa.Name );
			}

			refPointNoComboBox.Items.Clear();

			if (wavePatternInfoArray.Count > 0)
			{
				WavePatternClass wp = this[0].Wp;

				for( int pointNo = 0; pointNo < wp.Count; pointNo++ )
				{

					refPointNoComboBox.Items.Add( pointNo );
				}

				refPointNoComboBox.SelectedIndex = 0;

				refPointNoComboBox.SelectedIndexChanged += new EventHandler(selectedIndexChanged);
				channelComboBox.SelectedIndexChanged    += new EventHandler(selectedChannelIndexChanged);


				// The channel handler is attached by now, so this selection resizes the point list
				// and raises referencePointChanged.
				channelComboBox.SelectedIndex = 0;

				// Every cell's Wp is watched, not only the reference one, so edits in any channel
				// refresh the delta boxes.
				for( int i = 0; i < wavePatternInfoArray.Count; i++ )
				{
					wp = this[i].Wp;
					wp.wavePatternPivotsNumChanged += new WavePatternClass.WavePatternPivotsNumChangedHandler( wavePatternPivotsNumChanged );

					wp.pivotMoved   += new WavePatternClass.PivotMovedHandler( pivotMoved );
					wp.pivotClear   += new WavePatternClass.PivotClearHandler( pivotClear );
					wp.pivotAdded   += new WavePatternClass.PivotAddedHandler( pivotAdded );
					wp.pivotInserted   += new WavePatternClass.PivotInsertedHandler( pivotInserted );
					wp.pivotDeleted += new WavePatternClass.PivotDeletedHandler( pivotDeleted );
				}

				refreshDeltaTextBox();

				InitializeBaseScaler();
				wavePatternTimeAxis.Resize += new EventHandler( wavePatternTimeAxis_Resize );
			}

		}

		/// <summary>
		/// Unlike initialize, this subscribes none of the new cell's Wp events.
		/// </summary>
		public void Add( WavePatternGuiCell wpg )
		{
			wavePatternInfoArray.Add( wpg );
			channelComboBox.Items.Add( wpg.Pa.Name );
		}

		/// <summary>
		/// Casts the stored item, so anything other than a WavePatternGuiCell in the list throws
		/// InvalidCastException.
		/// </summary>
		public WavePatternGuiCell this[int index]
		{
			get {
				return (WavePatternGuiCell)wavePatternInfoArray[index];
			} 
		}

		/// <summary>
		/// Returns the first cell whose Pa.Name matches; an unknown name falls back to the first
		/// cell, not null.
		/// </summary>
		public WavePatternGuiCell this[string channel]
		{
			get {
				for(int i = 0; i < wavePatternInfoArray.Count; i++ )
				{
					if(this[i].Pa.Name == channel)
					{
						return this[i];
					}
				}

				return this[0];
			} 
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

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.channelComboBox = new System.Windows.Forms.ComboBox();
			this.refPointNoComboBox = new System.Windows.Forms.ComboBox();
			this.DeltaTLabel = new System.Windows.Forms.Label();
			this.DeltaVLabel = new System.Windows.Forms.Label();
			this.refChLabel = new System.Windows.Forms.Label();
			this.refPtLabel = new System.Windows.Forms.Label();
			this.deltaTTextBox = new System.Windows.Forms.TextBox();
			this.deltaVTextBox = new System.Windows.Forms.TextBox();
			this.panel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.wavePatternTimeAxis = new WavePatternTimeAxis();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// channelComboBox
			// 
			this.channelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.channelComboBox.Location = new System.Drawing.Point(64, 4);
			this.channelComboBox.Name = "channelComboBox";
			this.channelComboBox.Size = new System.Drawing.Size(64, 21);
			this.channelComboBox.TabIndex = 2;

			// 
			// refPointNoComboBox
			// 
			this.refPointNoComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.refPointNoComboBox.Location = new System.Drawing.Point(64, 36);
			this.refPointNoComboBox.Name = "refPointNoComboBox";
			this.refPointNoComboBox.Size = new System.Drawing.Size(64, 21);
			this.refPointNoComboBox.TabIndex = 3;

			// 
			// DeltaTLabel
			// 
			this.DeltaTLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DeltaTLabel.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.DeltaTLabel.Location = new System.Drawing.Point(136, 2);
			this.DeltaTLabel.Name = "DeltaTLabel";
			this.DeltaTLabel.Size = new System.Drawing.Size(52, 24);
			this.DeltaTLabel.TabIndex = 4;
			this.DeltaTLabel.Text = "Delta T:";
			this.DeltaTLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DeltaVLabel
			// 
			this.DeltaVLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DeltaVLabel.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.DeltaVLabel.Location = new System.Drawing.Point(136, 34);
			this.DeltaVLabel.Name = "DeltaVLabel";
			this.DeltaVLabel.Size = new System.Drawing.Size(52, 24);
			this.DeltaVLabel.TabIndex = 5;
			this.DeltaVLabel.Text = "Delta V:";
			this.DeltaVLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// refChLabel
			// 
			this.refChLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.refChLabel.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.refChLabel.Location = new System.Drawing.Point(8, 2);
			this.refChLabel.Name = "refChLabel";
			this.refChLabel.Size = new System.Drawing.Size(52, 24);
			this.refChLabel.TabIndex = 6;

			this.refChLabel.Text = "Ref Ch.";

			this.refChLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// refPtLabel
			// 
			this.refPtLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.refPtLabel.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.refPtLabel.Location = new System.Drawing.Point(8, 34);
			this.refPtLabel.Name = "refPtLabel";
			this.refPtLabel.Size = new System.Drawing.Size(52, 24);
			this.refPtLabel.TabIndex = 7;
			this.refPtLabel.Text = "Ref Pt.";
			this.refPtLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// deltaTTextBox
			// 
			this.deltaTTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.deltaTTextBox.Location = new System.Drawing.Point(192, 4);
			this.deltaTTextBox.Name = "deltaTTextBox";
			this.deltaTTextBox.Size = new System.Drawing.Size(80, 20);
			this.deltaTTextBox.TabIndex = 8;
			this.deltaTTextBox.Text = "";
			this.deltaTTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.deltaTTextBox_KeyPress);
			// 
			// deltaVTextBox
			// 
			this.deltaVTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.deltaVTextBox.Location = new System.Drawing.Point(192, 36);
			this.deltaVTextBox.Name = "deltaVTextBox";
			this.deltaVTextBox.Size = new System.Drawing.Size(80, 20);
			this.deltaVTextBox.TabIndex = 9;
			this.deltaVTextBox.Text = "";
			this.deltaVTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.deltaVTextBox_KeyPress);
			this.deltaVTextBox.Leave += new System.EventHandler(this.deltaVTextBox_Leave);
			this.deltaVTextBox.Enter += new System.EventHandler(this.deltaVTextBox_Enter);
			// 
			// panel1,2
			// 
			this.panel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Controls.Add(this.panel1);
			this.panel.Controls.Add(this.channelComboBox);
			this.panel.Controls.Add(this.refPtLabel);
			this.panel.Controls.Add(this.DeltaTLabel);
			this.panel.Controls.Add(this.refPointNoComboBox);
			this.panel.Controls.Add(this.DeltaVLabel);
			this.panel.Controls.Add(this.deltaTTextBox);
			this.panel.Controls.Add(this.deltaVTextBox);
			this.panel.Controls.Add(this.refChLabel);
			this.panel.Location = new System.Drawing.Point(538, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(280, 64);
			this.panel.TabIndex = 10;
			this.panel1.Location = new System.Drawing.Point(536, 160);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(280, 64);
			this.panel1.TabIndex = 10;
			this.wavePatternTimeAxis.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.wavePatternTimeAxis.BackColor = System.Drawing.SystemColors.Window;
			this.wavePatternTimeAxis.Location = new System.Drawing.Point(134, 0);
			this.wavePatternTimeAxis.Name = "wavePatternTimeAxis";
			this.wavePatternTimeAxis.Size = new System.Drawing.Size(404, 64);
			this.wavePatternTimeAxis.TabIndex = 11;
			this.panel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.panel2.BackColor = System.Drawing.SystemColors.Window;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(134, 64);
			this.panel2.TabIndex = 12;
			// 
			// SetRefPoint
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.wavePatternTimeAxis);
			this.Controls.Add(this.panel);
			this.Name = "SetRefPoint";
			this.Size = new System.Drawing.Size(818, 64);
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Looks the cell up by the selected channel's text, so a channel must be selected;
		/// SelectedItem is null otherwise.
		/// </summary>
		private WavePatternGuiCell getReferenceWavePatternGuiCell()
		{
			return this[channelComboBox.SelectedItem.ToString()];
		}

		/// <summary>
		/// Point numbers are positions in the reference cell's Wp, so SelectedIndex indexes it
		/// directly.
		/// </summary>
		private Pivot getReferencePivot()
		{
			return getReferenceWavePatternGuiCell().Wp[ refPointNoComboBox.SelectedIndex ];

		}

		/// <summary>
		/// Takes the first cell that is both selected and displayed; null when none is.
		/// </summary>
		private Pivot getSelectedPivot()
		{
			for( int i = 0; i < wavePatternInfoArray.Count; i++ )
			{
				WavePatternGuiCell compo = this[i];

				if( compo.Wpe.Selected && compo.Display )
				{
					return compo.Wp[ compo.Wpe.Ge.SelectedPivotIndex ];
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike getSelectedPivot, Display is not checked here; -1 when no cell is selected.
		/// </summary>
		private int getSelectedPivotIndex()
		{
			for( int i = 0; i < wavePatternInfoArray.Count; i++ )
			{
				WavePatternGuiCell compo = this[i];

				if( compo.Wpe.Selected )
				{
					return compo.Wpe.Ge.SelectedPivotIndex;
				}
			}

			return -1;
		}

		/// <summary>
		/// Uses the same search as getSelectedPivotIndex, so both refer to the same cell.
		/// </summary>
		private WavePatternClass getSelectedWavePattern()
		{
			for( int i = 0; i < wavePatternInfoArray.Count; i++ )
			{
				WavePatternGuiCell compo = this[i];

				if( compo.Wpe.Selected )
				{
					return compo.Wp;
				}
			}

			return null;
		}

		/// <summary>
		/// The channel argument is the cell's position in wavePatternInfoArray, found by IndexOf.
		/// </summary>
		private void selectedIndexChanged(object sender, EventArgs e)
		{
			WavePatternGuiCell wpg = getReferenceWavePatternGuiCell();

			int point = refPointNoComboBox.SelectedIndex;
			if( referencePointChanged != null)
			{
				this.referencePointChanged(wavePatternInfoArray.IndexOf(wpg), point );
			}
            
			refreshDeltaTextBox();
		}
        
		private void selectedChannelIndexChanged(object sender, EventArgs e)
		{
			WavePatternGuiCell wpg = getReferenceWavePatternGuiCell();

			channelName = this.channelComboBox.SelectedItem.ToString();

			// Adds or removes one item per pass until the count equals wpg.Wp.Count; each new item
			// is the current count, so entries stay 0, 1, 2 and so on. With five items and three
			// pivots, items 4 and 3 are removed.
			while( this.refPointNoComboBox.Items.Count != wpg.Wp.Count )
			{
				if( this.refPointNoComboBox.Items.Count > wpg.Wp.Count )
				{
					this.refPointNoComboBox.Items.RemoveAt( this.refPointNoComboBox.Items.Count - 1);
				}
				else if( this.refPointNoComboBox.Items.Count < wpg.Wp.Count )
				{
					this.refPointNoComboBox.Items.Add( this.refPointNoComboBox.Items.Count );
				}
			}

			if( refPointNoComboBox.SelectedIndex >= 0 )
			{
				if( referencePointChanged != null)
				{

					// The last matching cell wins, or 0 when none matches; with unique names this
					// is the cell's position.
					int index = 0;

					for( int i = 0; i < wavePatternInfoArray.Count; i++ )
					{

						if( this[i].Pa.Name == this.channelName )
						{
							index = i;
						}
					}

					this.referencePointChanged(index, this.refPointNoComboBox.SelectedIndex);

				}

			}
			else
			{
				// Choosing the last item fires selectedIndexChanged, which raises the event and
				// refreshes the boxes.
				this.refPointNoComboBox.SelectedIndex = this.refPointNoComboBox.Items.Count - 1;
			}

			refreshDeltaTextBox();

		}
        
		/// <summary>
		/// ch is a position in wavePatternInfoArray; point is a pivot index in that cell's Wp.
		/// </summary>
		public delegate void ReferencePointChangedHandler( int ch, int point);
		public event ReferencePointChangedHandler referencePointChanged;

		/// <summary>
		/// Only the reference cell's Wp is followed, and each call adds or removes at most one
		/// item.
		/// </summary>
		private void wavePatternPivotsNumChanged( WavePatternClass myself, int count  )
		{
			WavePatternGuiCell wpg = getReferenceWavePatternGuiCell();

			if( wpg.Wp.Equals(myself) )
			{
				if( refPointNoComboBox.Items.Count > count )
				{
					refPointNoComboBox.Items.RemoveAt( refPointNoComboBox.Items.Count - 1 );
				}
				else if( refPointNoComboBox.Items.Count < count )
				{
					refPointNoComboBox.Items.Add( refPointNoComboBox.Items.Count );
					// The first item is selected with the handler detached, so no
					// referencePointChanged is raised for it.
					if( count == 1 )
					{
						refPointNoComboBox.SelectedIndexChanged -= new EventHandler (selectedIndexChanged);
						refPointNoComboBox.SelectedIndex = 0;
						refPointNoComboBox.SelectedIndexChanged += new EventHandler (selectedIndexChanged);
					}
				}
			}
		}

		/// <summary>
		/// Shows the moved pivot's time and level minus the reference pivot's. With the format
		/// 0.0000000E0, a difference of 1.5E-6 shows as 1.5000000E-6.
		/// </summary>
		private void pivotMoved(Pivot p, int index)
		{
			Time deltaT = p.Time - getReferenceWavePatternGuiCell().Wp[refPointNoComboBox.SelectedIndex].Time;
			Voltage deltaV = p.Level - getReferenceWavePatternGuiCell().Wp[refPointNoComboBox.SelectedIndex].Level;

			this.deltaTTextBox.Text = deltaT.T.ToString("0.0000000E0",NumberFormatInfo.InvariantInfo);
			this.deltaVTextBox.Text = deltaV.L.ToString("0.000E0",NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// Uses the selected displayed pivot instead; with no point or no pivot selected, the boxes
		/// keep their old text.
		/// </summary>
		public void refreshDeltaTextBox()
		{
			if( refPointNoComboBox.SelectedIndex >= 0 && getSelectedPivot() != null )
			{
				Time deltaT = getSelectedPivot().Time - getReferenceWavePatternGuiCell().Wp[refPointNoComboBox.SelectedIndex].Time;
				Voltage deltaV = getSelectedPivot().Level - getReferenceWavePatternGuiCell().Wp[refPointNoComboBox.SelectedIndex].Level;

				this.deltaTTextBox.Text = deltaT.T.ToString("0.0000000E0",NumberFormatInfo.InvariantInfo);
				this.deltaVTextBox.Text = deltaV.L.ToString("0.000E0",NumberFormatInfo.InvariantInfo);
			}
		}

		private void pivotAdded(Pivot p)
		{
			refreshDeltaTextBox();
		}

		private void pivotInserted(Pivot p, int index)
		{
			refreshDeltaTextBox();
		}

		private void pivotDeleted( int index )
		{
			refreshDeltaTextBox();
		}

		/// <summary>
		/// Enter commits; any key other than digits, '.', 'e', 'E', ',', '-', '+' or backspace is
		/// swallowed by setting Handled.
		/// </summary>
		private void deltaTTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Time setting
			if( e.KeyChar == '\r' )
			{
				updateDeltaT();
			}
			else if( ( e.KeyChar < '0' || e.KeyChar > '9' ) &&
				( e.KeyChar != '.' && e.KeyChar != 'e' && e.KeyChar != 'E' && e.KeyChar != ',' && e.KeyChar != '-' && e.KeyChar != '+' && e.KeyChar != (char)8 ) )
			{
				e.Handled = true;
			}
		}

		private void deltaVTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//Voltage setting
			if( e.KeyChar == '\r' )
			{
				updateDeltaV();
			}
			else if( ( e.KeyChar < '0' || e.KeyChar > '9' ) &&
				( e.KeyChar != '.' && e.KeyChar != 'e' && e.KeyChar != 'E' && e.KeyChar != ',' && e.KeyChar != '-' && e.KeyChar != '+' && e.KeyChar != (char)8 ) )
			{
				e.Handled = true;
			}

		}
        
		/// <summary>
		/// True while AdjustPanelWidth has widened the panel; starts false.
		/// </summary>
		private bool padding;

		/// <summary>
		/// Clears the point list only when the reference cell's Wp is empty.
		/// </summary>
		private void pivotClear()
		{
			if( this.getReferenceWavePatternGuiCell().Wp.Count == 0 )
			{
				refPointNoComboBox.Items.Clear();
			}
		}

		/// <summary>
		/// Entering the level box first commits the time box.
		/// </summary>
		private void deltaVTextBox_Enter(object sender, System.EventArgs e)
		{
			updateDeltaT();
		}

		private void deltaVTextBox_Leave(object sender, System.EventArgs e)
		{
			updateDeltaV();
		}

		private void updateDeltaT()
		{
			double t;
			// NumberStyles.Any with the invariant culture accepts exponents, signs and ',' as a
			// group separator.
			bool bTResult = double.TryParse(deltaTTextBox.Text.ToString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out t);
			if (!bTResult)
			{
				MessageBox.Show(resources.GetString("InputCorrectValue"), resources.GetString("NumberErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			Time deltaT = new Time(0.0);

			try
			{
				deltaT = new Time( t );
			}
			catch( Exception )
			{
				MessageBox.Show(resources.GetString("InputCorrectValue"), resources.GetString("NumberErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			WavePatternClass selectedWavePattern = getSelectedWavePattern();

			int selectedPivotIndex = getSelectedPivotIndex();
			// Index 0 also returns, silently, so this path never moves the first pivot.
			if (selectedPivotIndex <= 0)
			{
				return;
			}

			// The typed value is relative: a reference at 1.0E-6 plus 2.0E-6 asks for 3.0E-6.
			Time toTime = getReferencePivot().Time + deltaT;

			Pivot movedPivot = selectedWavePattern.movePivot( selectedPivotIndex, toTime );

			// Warns when the pivot returned by movePivot did not land on toTime, compared through
			// DoubleConverter.
			if( (DoubleConverter)movedPivot.Time != (DoubleConverter)toTime )
			{
				MessageBox.Show(resources.GetString("TimeValueInvalid"), "Time Field", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Mirrors updateDeltaT for the level, but index 0 is accepted and movePivot errors are
		/// shown with their own message.
		/// </summary>
		private void updateDeltaV()
		{
			double v;
			bool bVResult = double.TryParse(deltaVTextBox.Text.ToString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out v);
			if (!bVResult)
			{
				MessageBox.Show(resources.GetString("InputCorrectValue"), resources.GetString("NumberErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			Voltage deltaV = new Voltage( 0.0 );

			try
			{
				deltaV = new Voltage( v );
			}
			catch( Exception )
			{
				MessageBox.Show(resources.GetString("InputCorrectValue"), resources.GetString("NumberErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}

			WavePatternClass selectedWavePattern = getSelectedWavePattern();
			int selectedPivotIndex = getSelectedPivotIndex();
			if (selectedPivotIndex < 0)
			{
				return;
			}

			try
			{
				selectedWavePattern.movePivot( selectedPivotIndex, getReferencePivot().Level + deltaV );
			}
			catch( Exception ex )
			{
				MessageBox.Show(ex.Message, "Voltage Field", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		private void deleteChannel( string portAddress )
		{
			if( channelComboBox.Items.Contains( portAddress ))
			{
				channelComboBox.Items.RemoveAt( channelComboBox.Items.IndexOf( portAddress ));
			}
		}

		private void addChannel( string portAddress )
		{
			if( !channelComboBox.Items.Contains( portAddress ) )
			{
				channelComboBox.Items.Add( portAddress );
			}
		}

		/// <summary>
		/// Lists only displayed cells, then reselects channelName if it is still listed, or else
		/// the first entry.
		/// </summary>
		public override void Refresh()
		{
			channelComboBox.Items.Clear();

			for(int i = 0; i < wavePatternInfoArray.Count; i++)
			{
				if(this[i].Display)
				{
					channelComboBox.Items.Add( this[i].Pa.Name );
				}
			}

			int selectedIndex = channelComboBox.Items.IndexOf( channelName );

			if( selectedIndex > -1 )
			{
				channelComboBox.SelectedIndex = selectedIndex;
			}
			else if( channelComboBox.Items.Count > 0 )
			{
				channelComboBox.SelectedIndex = 0;
			}

		}

		/// <summary>
		/// Shifts the panel left by the scroll bar width and widens it while the time axis narrows,
		/// or undoes this; the flag keeps repeated calls from stacking. With a 17-pixel bar the
		/// panel moves from X 538 and width 280 to X 521 and width 297, and the axis shrinks from
		/// 404 to 387.
		/// </summary>
		public void AdjustPanelWidth( bool padding )
		{
			if( this.padding != padding )
			{
				SuspendLayout();

				int swidth = SystemInformation.VerticalScrollBarWidth;

				Point orgPoint = panel.Location;
				if( padding )
				{
					panel.Width += swidth;
					panel.Location = new Point( orgPoint.X - swidth,  orgPoint.Y );
					this.wavePatternTimeAxis.Width -= swidth;
				}
				else
				{
					panel.Width -= swidth;
					panel.Location = new Point( orgPoint.X + swidth,  orgPoint.Y );
					this.wavePatternTimeAxis.Width += swidth;
				}

				ResumeLayout(true);

				this.padding = padding;
			}
		}
        
		//time scale changed event handler is added after all graph has been initialized.
		public void InitializeBaseScaler()
		{
			// Returns early when no cell is displayed or the base scaler is unchanged.
			Scaler scaler = null;
			for( int i = 0; i < wavePatternInfoArray.Count; i++ )
			{
				if ( this[i].Display )
				{
					scaler = this[i].Wpe.Ge.GraphScale;
					break;
				}
			}

			if ( scaler == null || scaler == baseScaler )
			{
				return;
			}

			if ( baseScaler != null )
			{
				// A new delegate for the same target and method compares equal, so this removes
				// the old subscription.
				baseScaler.timeScaleChanged -= new Scaler.TimeScaleChangedHandler( scaler_timeScaleChanged );
			}

			baseScaler = scaler;
			baseScaler.timeScaleChanged += new Scaler.TimeScaleChangedHandler( scaler_timeScaleChanged );

			// The panel is built once; later calls only pass it the new base scaler.
			if ( timeAxisPanel == null )
			{

				timeAxisPanel = new TimeAxisPanel( this.wavePatternTimeAxis, baseScaler, this.wavePatternTimeAxis.TimeLabel, this.wavePatternTimeAxis.MinTextBox, this.wavePatternTimeAxis.MaxTextBox );
			}
			else
			{
				timeAxisPanel.InitializeScale( baseScaler );
			}
		}

		/// <summary>
		/// Copies the base's auto flags and limits to every cell's scaler, hidden ones and the base
		/// included.
		/// </summary>
		private void scaler_timeScaleChanged()
		{
			for ( int i = 0; i < wavePatternInfoArray.Count; i++ )
			{
				Scaler scaler = ((WavePatternGuiCell)wavePatternInfoArray[i]).Wpe.Ge.GraphScale;

				scaler.TimeMinAuto = baseScaler.TimeMinAuto;
				scaler.TimeMaxAuto = baseScaler.TimeMaxAuto;
				scaler.SetTimeMinMax( baseScaler.TimeMin, baseScaler.TimeMax );
			}
		}

		private void wavePatternTimeAxis_Resize(object sender, System.EventArgs e)
		{
			if ( timeAxisPanel != null )
			{
				timeAxisPanel.Refresh();
			}
		}
	}

}
