/*
 * Shows a waveform's pivots (time, level, switch) in an editable grid and keeps a DataTable in
 * step with a WavePatternClass model in both directions. Model events for moved, inserted,
 * deleted, cleared and added pivots rewrite the matching table rows. Values typed into the Time,
 * Level and Switch cells reach table_ColumnChanged, which turns them into absolute values, hands
 * them to the model and writes back what the model then holds. Every programmatic write first
 * detaches table_ColumnChanged, and only a key press in a cell text box attaches it again, so only
 * typing counts as an edit. Time and level can be shown absolute or as differences from the
 * previous pivot, and the whole pattern can be copied to or pasted from the clipboard as text.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class WavePatternTableEditor : System.Windows.Forms.UserControl
	{
        public delegate void WavePatternTableEditorSelectedDelegate();
        /// <summary>
        /// Raised on a mouse press in the grid and on every current-cell change, so the owner can
        /// tell that this editor has become the active one.
        /// </summary>
        public event WavePatternTableEditorSelectedDelegate wavePatternTableEditorSelected;

        public delegate void wavePatternTableRowSelectedDelegate();
        /// <summary>
        /// Raised only when the row edited or moved to differs from selectedPivotIndex; the new
        /// index is stored before the call, so handlers can read SelectedPivotIndex.
        /// </summary>
        public event wavePatternTableRowSelectedDelegate wavePatternTableRowSelected;

        private System.Windows.Forms.DataGrid pivotDG;
		private System.Windows.Forms.CheckBox deltaTimeCheckBox;
		private System.Windows.Forms.CheckBox deltaLevelCheckBox;
        /// <summary> 必要なデザイナ変数です。</summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Panel checkboxPane;
        /// <summary>
        /// When true, the Time column shows each pivot's time minus the previous one; createRawData
        /// turns typed deltas back into absolute times before they reach the model.
        /// </summary>
        private bool deltaTDisplay;
        private bool deltaVDisplay;

        /// <summary>
        /// Model mirrored by the grid: table row i shows wavePattern[i], and a row whose '#' equals
        /// wavePattern.Count is one being appended.
        /// </summary>
        private WavePatternClass wavePattern;
        /// <summary>
        /// Columns are '#', Time, Level and Switch; '#' holds the row's position and is the sort
        /// key of the default view, so it is renumbered after inserts and deletes.
        /// </summary>
        private System.Data.DataTable table;
        private System.Windows.Forms.DataGridTableStyle tableStyle;
        /// <summary>
        /// Supplies the localised texts for the errors raised by checkData and by the paste checks.
        /// </summary>
        private System.Resources.ResourceManager resources;

        /// <summary>
        /// Setting this rewrites the whole Time column from the model at once.
        /// </summary>
        public bool DeltaTDisplay
        {
            set
            {
                this.deltaTDisplay = value;
                changeTimeDisplayMode();
            }
            get
            {
                return this.deltaTDisplay;
            }
        }

        public bool DeltaVDisplay
        {
            set
            {
                this.deltaVDisplay = value;
                changeLevelDisplayMode();
            }
            get
            {
                return this.deltaVDisplay;
            }
        }

        /// <summary>
        /// Last row reported through wavePatternTableRowSelected; it starts at the last pivot,
        /// which is -1 for an empty pattern.
        /// </summary>
        private int selectedPivotIndex;

        public int SelectedPivotIndex
        {
            get { return selectedPivotIndex; }
        }

        /// <summary>
        /// Writes every model row's Time in the chosen mode. The edit handler is detached first so
        /// these writes don't come back as user edits, and Invalidate then repaints the grid.
        /// </summary>
        private void changeTimeDisplayMode()
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            for (int i = 0; i < wavePattern.Count; i++)
            {
                if (DeltaTDisplay)
                {
                    table.Rows[i]["Time"] = wavePattern.deltaT(i).T;
                }
                else
                {
                    table.Rows[i]["Time"] = wavePattern[i].Time.T;
                }
            }
            this.pivotDG.Invalidate();
        }

        /// <summary>
        /// Same as changeTimeDisplayMode, for the Level column and the DeltaVDisplay flag.
        /// </summary>
        private void changeLevelDisplayMode()
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            for (int i = 0; i < wavePattern.Count; i++)
            {
                if (DeltaVDisplay)
                {
                    table.Rows[i]["Level"] = wavePattern.deltaV(i).L;
                }
                else
                {
                    table.Rows[i]["Level"] = wavePattern[i].Level.L;
                }
            }
            this.pivotDG.Invalidate();
        }
        private bool selected;

        /// <summary>
        /// Changing it repaints the control, and pivotDG_Paint clears every row highlight while it
        /// is false, so only the active editor shows a selection.
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Builds the designer controls and loads the resource set that holds the error texts;
        /// callers must go through the constructor that takes a pattern.
        /// </summary>
        private WavePatternTableEditor()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
            resources = new System.Resources.ResourceManager(typeof(Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.WavePatternTableEditor));
        }

		/// <summary>
		/// Wires the model events, builds the table and its column styles, fills one row per pivot,
		/// and only then attaches CurrentCellChanged, so loading rows can't trigger the code that
		/// adds pivots. The delta flags are set through the fields, not the properties, because the
		/// property setters rewrite the table, which doesn't exist yet at that point.
		/// </summary>
		public WavePatternTableEditor(WavePatternClass wp):this()
		{
            this.wavePattern = wp;
            this.deltaTDisplay = false;
            this.deltaVDisplay = false;
            wavePattern.pivotMoved +=new WavePatternClass.PivotMovedHandler(pivotMoved);
            wavePattern.pivotInserted +=new WavePatternClass.PivotInsertedHandler(pivotInserted);
            wavePattern.pivotDeleted +=new WavePatternClass.PivotDeletedHandler(pivotDeleted);
            wavePattern.pivotClear +=new WavePatternClass.PivotClearHandler(pivotClear);
            wavePattern.pivotAdded +=new WavePatternClass.PivotAddedHandler(pivotAdded);

            table = new DataTable("Pivot Table");
            // Rows are never deleted in the grid itself; they go only through the model's
            // pivotDeleted event.
            table.DefaultView.AllowDelete = false;
            table.Columns.Add("#",typeof(int));
            table.Columns.Add("Time",typeof(double));
            table.Columns.Add("Level",typeof(double));
            table.Columns.Add("Switch",typeof(int));
            // '#' may not be null because table_ColumnChanged and its catch blocks cast it
            // straight to int.
            table.Columns[0].AllowDBNull = false;

            this.pivotDG.SetDataBinding(table,"");
            this.pivotDG.AllowSorting = false;
            this.pivotDG.RowHeadersVisible = false;
            tableStyle = new DataGridTableStyle();
            tableStyle.AllowSorting = false;
            tableStyle.RowHeadersVisible = false;
            // The number column uses the custom painter and a disabled text box with no tab stop,
            // so it can be read but not typed into.
            DataGridColumnStyle ct = new MyDataGridTextBoxColumn();
            ct.Width = 45;
            ct.MappingName = "#";
            ct.HeaderText = "No";
            ct.NullText = " ";
            tableStyle.GridColumnStyles.Add(ct);
            ((MyDataGridTextBoxColumn)ct).TextBox.Enabled = false;
            ((MyDataGridTextBoxColumn)ct).TextBox.TabStop = false;
            ((MyDataGridTextBoxColumn)ct).TextBox.ContextMenu = new ContextMenu();
            ct = new DataGridTextBoxColumn();
            ct.Width = 85;
            ct.MappingName = "Time";
            ct.HeaderText = "Time";
            ct.NullText = " ";
            ((DataGridTextBoxColumn)ct).Format = "0.00000000E0";
            // Time is shown in scientific notation with eight decimals, e.g. 0.0012 appears as
            // 1.20000000E-3. Each value column's text box gets the key filter, the KeyDown hook
            // that attaches table_ColumnChanged, and an empty context menu, so nothing can be
            // pasted in through a menu.
            tableStyle.GridColumnStyles.Add(ct);
            ((DataGridTextBoxColumn)ct).TextBox.KeyDown +=new KeyEventHandler(TextBox_KeyDown);
            ((DataGridTextBoxColumn)ct).TextBox.KeyPress +=new KeyPressEventHandler(TextBox_KeyPress);
            ((DataGridTextBoxColumn)ct).TextBox.ContextMenu = new ContextMenu();
            ct = new DataGridTextBoxColumn();
            ct.Width = 75;
            ct.MappingName = "Level";
            ct.HeaderText = "Level";
            ct.NullText = " ";
            ((DataGridTextBoxColumn)ct).Format = "0.0000E0";
            // Level uses four decimals, e.g. 1.5 appears as 1.5000E0.
            tableStyle.GridColumnStyles.Add(ct);
            ((DataGridTextBoxColumn)ct).TextBox.KeyDown +=new KeyEventHandler(TextBox_KeyDown);
            ((DataGridTextBoxColumn)ct).TextBox.KeyPress +=new KeyPressEventHandler(TextBox_KeyPress);
            ((DataGridTextBoxColumn)ct).TextBox.ContextMenu = new ContextMenu();
            ct = new DataGridTextBoxColumn();
            ct.Width = 50;
            ct.MappingName = "Switch";
            ct.HeaderText = "Switch";
            ct.NullText = " ";
            ((DataGridTextBoxColumn)ct).Format = "0";
            // Switch is shown as a whole number, 1 for an enabled pivot and 0 for a disabled one.
            tableStyle.GridColumnStyles.Add(ct);
            ((DataGridTextBoxColumn)ct).TextBox.KeyDown +=new KeyEventHandler(TextBox_KeyDown);
            ((DataGridTextBoxColumn)ct).TextBox.KeyPress +=new KeyPressEventHandler(TextBox_KeyPress);
            ((DataGridTextBoxColumn)ct).TextBox.ContextMenu = new ContextMenu();
            // The style only takes effect because its MappingName matches the name of the bound
            // table.
            tableStyle.MappingName = table.TableName;

            this.pivotDG.TableStyles.Add(tableStyle);

			initialize();
        
            // Sorting the view on '#' keeps rows in pivot order, whatever position they were added
            // at.
            table.DefaultView.Sort = "# ASC";

            this.pivotDG.CurrentCellChanged +=new EventHandler(pivotDG_CurrentCellChanged);
            this.selectedPivotIndex = wavePattern.Count - 1;
        }

		private void initialize()
		{
            for (int i = 0; i < wavePattern.Count; i++)
            {
                addPivot(wavePattern[i]);
            }           
        }

        /// <summary>
        /// Appends the row for the model pivot at position table.Rows.Count. It does nothing once
        /// the table has as many rows as the model, so repeated add notifications can't duplicate
        /// rows. The grid's new-row line is then offered only while fewer than MAXIMUM_PIVOTS_NUM
        /// rows exist.
        /// </summary>
        private void addPivot(Pivot p)
        {
            if (wavePattern.Count > table.Rows.Count)
            {
                table.Rows.Add(new object[]{table.Rows.Count,getTime(table.Rows.Count),getLevel(table.Rows.Count),getSwitch(table.Rows.Count)});
            }            
            table.DefaultView.AllowNew = table.Rows.Count < WavePatternClass.MAXIMUM_PIVOTS_NUM;
        }

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
            // Detaches from the model, so the model no longer calls into this control after
            // disposal.
            this.wavePattern.pivotAdded -=new WavePatternClass.PivotAddedHandler(pivotAdded);
            this.wavePattern.pivotMoved -=new WavePatternClass.PivotMovedHandler(pivotMoved);
            this.wavePattern.pivotInserted -=new WavePatternClass.PivotInsertedHandler(pivotInserted);
            this.wavePattern.pivotDeleted -=new WavePatternClass.PivotDeletedHandler(pivotDeleted);
            this.wavePattern.pivotClear -=new WavePatternClass.PivotClearHandler(pivotClear);
        }

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.pivotDG = new System.Windows.Forms.DataGrid();
            this.deltaTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.deltaLevelCheckBox = new System.Windows.Forms.CheckBox();
            this.checkboxPane = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pivotDG)).BeginInit();
            this.checkboxPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // pivotDG
            // 
            this.pivotDG.AllowSorting = false;
            this.pivotDG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pivotDG.DataMember = "";
            this.pivotDG.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.pivotDG.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.pivotDG.Location = new System.Drawing.Point(0, 40);
            this.pivotDG.Name = "pivotDG";
            this.pivotDG.Size = new System.Drawing.Size(280, 360);
            this.pivotDG.TabIndex = 1;
            this.pivotDG.Paint += new System.Windows.Forms.PaintEventHandler(this.pivotDG_Paint);
            this.pivotDG.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pivotDG_MouseDown);
            // 
            // deltaTimeCheckBox
            // 
            this.deltaTimeCheckBox.AutoSize = true;
            this.deltaTimeCheckBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.deltaTimeCheckBox.Location = new System.Drawing.Point(85, 0);
            this.deltaTimeCheckBox.Name = "deltaTimeCheckBox";
            this.deltaTimeCheckBox.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.deltaTimeCheckBox.Size = new System.Drawing.Size(82, 36);
            this.deltaTimeCheckBox.TabIndex = 3;
            this.deltaTimeCheckBox.Text = "Delta Time";
            this.deltaTimeCheckBox.CheckedChanged += new System.EventHandler(this.deltaTimeCheckBox_CheckedChanged);
            // 
            // deltaLevelCheckBox
            // 
            this.deltaLevelCheckBox.AutoSize = true;
            this.deltaLevelCheckBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.deltaLevelCheckBox.Location = new System.Drawing.Point(0, 0);
            this.deltaLevelCheckBox.Name = "deltaLevelCheckBox";
            this.deltaLevelCheckBox.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.deltaLevelCheckBox.Size = new System.Drawing.Size(85, 36);
            this.deltaLevelCheckBox.TabIndex = 2;
            this.deltaLevelCheckBox.Text = "Delta Level";
            this.deltaLevelCheckBox.CheckedChanged += new System.EventHandler(this.deltaLevelCheckBox_CheckedChanged);
            // 
            // checkboxPane
            // 
            this.checkboxPane.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.checkboxPane.Controls.Add(this.deltaTimeCheckBox);
            this.checkboxPane.Controls.Add(this.deltaLevelCheckBox);
            this.checkboxPane.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkboxPane.Location = new System.Drawing.Point(0, 0);
            this.checkboxPane.Name = "checkboxPane";
            this.checkboxPane.Size = new System.Drawing.Size(280, 40);
            this.checkboxPane.TabIndex = 4;
            // 
            // WavePatternTableEditor
            // 
            this.Controls.Add(this.pivotDG);
            this.Controls.Add(this.checkboxPane);
            this.Name = "WavePatternTableEditor";
            this.Size = new System.Drawing.Size(280, 400);
            ((System.ComponentModel.ISupportInitialize)(this.pivotDG)).EndInit();
            this.checkboxPane.ResumeLayout(false);
            this.checkboxPane.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public void setCaption(String caption)
        {
            this.pivotDG.CaptionText = caption;
        }     

        /// <summary>
        /// Value for the Time cell of a row: the model's delta in delta mode, otherwise the
        /// absolute time.
        /// </summary>
        private double getTime(int index)
        {
            if (DeltaTDisplay)
            {
                return wavePattern.deltaT(index).T;
            }
            else
            {
                return wavePattern[index].Time.T;
            }
        }

        private double getLevel(int index)
        {
            if (DeltaVDisplay)
            {
                return wavePattern.deltaV(index).L;
            }
            else
            {
                return wavePattern[index].Level.L;
            }
        }

        /// <summary>
        /// Switch cell value: 1 for an enabled pivot, 0 otherwise.
        /// </summary>
        private int getSwitch(int index)
        {
            return wavePattern[index].Enabled ? 1 : 0;
        }

        /// <summary>
        /// Turns a pivot read from the grid into absolute values. In delta mode, for rows after the
        /// first, the typed delta is added to the previous pivot's absolute value; e.g. previous
        /// time 1.0E-3 and typed delta 5.0E-4 give 1.5E-3. Row 0 has no previous pivot, so its
        /// values pass through unchanged.
        /// </summary>
        private Pivot createRawData(int index,Pivot p)
        {
            Time t = p.Time;
            Voltage v = p.Level;
            bool stat = p.Enabled;

            if (DeltaTDisplay && index > 0)
            {
                double dt = p.Time.T;
                t = new Time(wavePattern[index - 1].Time.T + dt);
            }
            if (DeltaVDisplay && index > 0)
            {
                double dv = p.Level.L;
                v = new Voltage(wavePattern[index - 1].Level.L + dv);
            }
            return new Pivot(v,t,stat);
        }

        /// <summary>
        /// Refreshes the moved row. In delta mode the next row's delta also depends on this pivot,
        /// so that row is rewritten as well before the moved row is selected.
        /// </summary>
        private void pivotMoved(Pivot p, int index)
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            table.Rows[index]["Time"] = getTime(index);
            table.Rows[index]["Level"] = getLevel(index);
            table.Rows[index]["Switch"] = getSwitch(index);
            if ((DeltaTDisplay == true) && (index + 1) < wavePattern.Count)
                table.Rows[index + 1]["Time"] = getTime(index + 1);
            if ((DeltaVDisplay == true) && (index + 1) < wavePattern.Count)
                table.Rows[index + 1]["Level"] = getLevel(index + 1);
            setSelectedPivot(index);
        }
        
        /// <summary>
        /// Inserts the new row, then rewrites every row from the insertion point to the end from
        /// the model, because all of them shift by one position. Rows past the model's count only
        /// get renumbered. CurrentCellChanged is detached while the selection moves, so the move
        /// can't append a pivot, and the finally block attaches it again even if a write fails.
        /// </summary>
        private void pivotInserted(Pivot p,int index)
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            pivotDG.CurrentCellChanged -= new EventHandler(pivotDG_CurrentCellChanged);
            try
            {
                DataRow row = table.NewRow();
                row["#"] = index;
                row["Time"] = getTime(index);
                row["Level"] = getLevel(index);
                row["Switch"] = getSwitch(index);
                table.Rows.InsertAt(row, index);

                for (int i = index; i < table.Rows.Count; i++)
                {
                    if (i < wavePattern.Count)
                    {
                        table.Rows[i].ItemArray = new object[] { i, getTime(i), getLevel(i), getSwitch(i) };
                    }
                    else
                    {
                        table.Rows[i]["#"] = i;
                    }
                }
                setSelectedPivot(index);
                table.DefaultView.AllowNew = table.Rows.Count < WavePatternClass.MAXIMUM_PIVOTS_NUM;
            }
            finally
            {
                pivotDG.CurrentCellChanged += new EventHandler(pivotDG_CurrentCellChanged);
            }
        }
        /// <summary>
        /// Removes the row and renumbers and refreshes all remaining rows. Selection stays at the
        /// same position, or moves to the new last row when the deleted pivot was last; e.g.
        /// deleting index 4 of 5 selects 3, and deleting the only pivot passes -1, which leaves no
        /// row selected.
        /// </summary>
        private void pivotDeleted(int index)
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            table.Rows.RemoveAt(index);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                table.Rows[i]["#"] =i;
                if (i < wavePattern.Count)
                {
                    table.Rows[i]["Time"] = getTime(i);
                    table.Rows[i]["Level"] = getLevel(i);
                    table.Rows[i]["Switch"] = getSwitch(i);
                }
            }
            if (index != wavePattern.Count)
                setSelectedPivot(index);
            else
                setSelectedPivot(index - 1);
            table.DefaultView.AllowNew = table.Rows.Count < WavePatternClass.MAXIMUM_PIVOTS_NUM;
        }
        /// <summary>
        /// Empties the table when the model is cleared; the edit handler is detached first so the
        /// removals aren't taken as edits.
        /// </summary>
        private void pivotClear()
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            table.Rows.Clear();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                table.Rows.RemoveAt(i);
            }
        }

        /// <summary>
        /// Row count as seen by the grid's currency manager, which table_ColumnChanged compares
        /// with the model's count to tell an edit of an existing row from an append.
        /// </summary>
        private int getCurrentDataGridRowCount()
        {
            return this.pivotDG.BindingContext[this.pivotDG.DataSource,this.pivotDG.DataMember].Count;
        }

        /// <summary>
        /// Compares the pivot that was asked for with the one the model returned and throws if they
        /// differ. Row 0 must have time 0 whatever the model returned. A time change gets the
        /// resolution message when the requested time is below its resolution, and the general
        /// invalid-time message otherwise; a level change gets the out-of-range message.
        /// </summary>
        private void checkData(Pivot oldP, Pivot newP, int index)
        {
            if (index <= 0 && !oldP.Time.Equals(new Time(0.0)))
            {
                throw new ExceptionTimeLimitError(resources.GetString("TimeValueNotZero.NlsMessage"));
            }
            if (!newP.Time.Equals(oldP.Time))
            {
                if ( oldP.Time.Value < oldP.Time.Resolution )
                {
                    throw new ExceptionTimeLimitError(resources.GetString("TimeValueTooSmallResolution.NlsMessage"));
                }
                else
                {
                    throw new ExceptionTimeLimitError(resources.GetString("TimeValueInvalid.NlsMessage"));
                }
            }
            if (!newP.Level.Equals(oldP.Level))
            {
                throw new ExceptionOverAbsMaxVoltage(resources.GetString("VoltageValueOutOfRange.NlsMessage"));
            }
        }

        /// <summary>
        /// Commits one typed cell change to the model. In a ColumnChanged event the row already
        /// holds the new value, so all three columns are read from it to build a pivot, converted
        /// to absolute values and passed to the model. The cells are then rewritten from the model,
        /// so the display always shows what the model accepted.
        /// </summary>
        private void table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            int index = (int)e.Row["#"];
            // A cleared cell isn't accepted: the row is simply restored from the model.
            if (e.ProposedValue == DBNull.Value)
            {
                table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
                e.Row["Time"] = getTime(index);
                e.Row["Level"] = getLevel(index);
                e.Row["Switch"] = getSwitch(index);
                return;
            }
            Voltage v = new Voltage((double)e.Row["Level"]);
            Time t = new Time((double)e.Row["Time"]);
            int switchFlag = (int)e.Row["Switch"];

            Pivot p;
            // Any nonzero Switch value counts as enabled.
            if (switchFlag == 0)
            {
                p = new Pivot(v, t, false);
            }
            else
            {
                p = new Pivot(v, t, true);
            }
            Pivot rawP = createRawData(index, p);

            try
            {
                // Detaching here limits each key press to one commit, and the cell writes below
                // can't re-enter this handler.
                table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
                // Grid and model have the same count, so an existing pivot is being edited; an
                // unchanged pivot is left alone.
                if (getCurrentDataGridRowCount() == wavePattern.Count)
                {
                    if ( ! rawP.Equals(wavePattern[index]))
                    {
                        // If the row's '#' and the grid's current row disagree, the current row
                        // wins, so the edit goes to the pivot the user is on.
                        if (pivotDG.CurrentRowIndex != index)
                        {
                            index = this.pivotDG.CurrentRowIndex;
                        }
                        // Normalises the cell to 1, e.g. a typed 5 is shown as 1.
                        if (switchFlag != 0)
                        {
                            table.Rows[index]["Switch"] = 1;
                        }
                        Pivot newP = wavePattern.movePivotByTable(index, rawP);
                        checkData(rawP, newP, index);
                    }
                }
                else if (index == wavePattern.Count)
                {
                    Pivot newP = wavePattern.addAndCheckPivot(rawP);
                    checkData(rawP, newP, index);
                }
                e.Row["Time"] = getTime(index);
                e.Row["Level"] = getLevel(index);
                e.Row["Switch"] = getSwitch(index);
                // Reports the edited row as selected when it differs from the one last reported.
                if ( wavePatternTableRowSelected != null &&
                     selectedPivotIndex != index)
                {
                    selectedPivotIndex = index;
                    wavePatternTableRowSelected();
                }
            }
            catch (ExceptionTimeLimitError ex)
            {
                table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
                MessageBox.Show(ex.Message,
                                "Time Field",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
                e.Row["Time"] = getTime((int)e.Row["#"]);
                e.Row["Level"] = getLevel((int)e.Row["#"]);
                e.Row["Switch"] = getSwitch((int)e.Row["#"]);
            }
            catch (ExceptionOverAbsMaxVoltage ex)
            {
                table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
                MessageBox.Show(ex.Message,
                                "Voltage Field",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
                e.Row["Time"] = getTime((int)e.Row["#"]);
                e.Row["Level"] = getLevel((int)e.Row["#"]);
                e.Row["Switch"] = getSwitch((int)e.Row["#"]);
            }
        }

        /// <summary>
        /// Appends the row for an added pivot through addPivot, except when the grid's current cell
        /// is on the last model row and the grid already counts as many rows as the model.
        /// </summary>
        private void pivotAdded(Pivot p)
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            if (pivotDG.CurrentCell.RowNumber != wavePattern.Count - 1
                 || pivotDG.BindingContext[pivotDG.DataSource, pivotDG.DataMember].Count != wavePattern.Count)
            {
                addPivot(p);
            }
        }

        /// <summary>
        /// Mirrors the check box into DeltaTDisplay, whose setter rewrites the Time column.
        /// </summary>
        private void deltaTimeCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (deltaTimeCheckBox.Checked == true)
            {
                this.DeltaTDisplay = true;
            }
            else
            {
                this.DeltaTDisplay = false;
            }
        }

        /// <summary>
        /// Mirrors the check box into DeltaVDisplay, whose setter rewrites the Level column.
        /// </summary>
        private void deltaLevelCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (deltaLevelCheckBox.Checked ==true)
            {
                this.DeltaVDisplay = true;
            }
            else
            {
                this.DeltaVDisplay = false;
            }
        }
        /// <summary>
        /// Removing the handler before adding it leaves exactly one subscription however many keys
        /// are pressed, and it arms table_ColumnChanged for the edit being typed.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            table.ColumnChanged += new DataColumnChangeEventHandler(table_ColumnChanged);
        }
        /// <summary>
        /// Only digits, E, e, +, -, the decimal point and backspace reach the cell, so numbers such
        /// as 1.5e-3 can be typed while other letters are swallowed.
        /// </summary>
        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') &&
                (e.KeyChar != 'E' && e.KeyChar !='e' && e.KeyChar != '+' && e.KeyChar != '-' && e.KeyChar != '.'
                && e.KeyChar !=(char)8))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// While this editor isn't the selected one, every row highlight is cleared on each
        /// repaint.
        /// </summary>
        private void pivotDG_Paint(object sender, PaintEventArgs e)
        {
            if (Selected == false)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                    this.pivotDG.UnSelect(i);
            }

        }

        /// <summary>
        /// Highlights one row and unselects all others; an index outside the table, such as -1,
        /// leaves no row highlighted. CurrentRowIndex is set only once the grid's window exists.
        /// </summary>
        public void setSelectedPivot(int index)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (i != index)
                {
                    this.pivotDG.UnSelect(i);
                }
                else
                {
                    if (this.pivotDG.IsHandleCreated) this.pivotDG.CurrentRowIndex = index;
                    this.pivotDG.Select(index);
                }

            }
        }

        /// <summary>
        /// Runs whenever the grid's cursor moves. Moving onto the new-row slot just past the last
        /// row appends a pivot to the model and a matching row to the table, unless the pattern is
        /// full. Otherwise it only corrects the row's '#' to its position, then reports a changed
        /// row and updates whether a new row may be offered.
        /// </summary>
        private void pivotDG_CurrentCellChanged(object sender, System.EventArgs e)
        {
            if (wavePatternTableEditorSelected != null)
            {
                wavePatternTableEditorSelected();
            }
            table.ColumnChanged -= new DataColumnChangeEventHandler(table_ColumnChanged);
            Pivot workPivot;
            if (pivotDG.CurrentCell.RowNumber >= wavePattern.Count
                && table.Rows.Count == this.pivotDG.CurrentCell.RowNumber)
            {
                if (wavePattern.Count >= WavePatternClass.MAXIMUM_PIVOTS_NUM)
                {
                    return;
                }
                // A new pivot copies the previous one, or for the first row is enabled at time 0,
                // and its level is then set to 0; the model's addAndCheckPivot decides the final
                // values.
                if (this.pivotDG.CurrentCell.RowNumber > 0)
                {
                    workPivot = wavePattern[this.pivotDG.CurrentCell.RowNumber - 1].Clone();
                }
                else
                {
                    workPivot = new Pivot(new Voltage(0), new Time(0), true);
                }
                workPivot.Level.L = 0.0;
                workPivot = wavePattern.addAndCheckPivot(workPivot);
                // The new row is filled from the model's last pivot, so it shows what the model
                // accepted.
                table.Rows.Add(new object[] { this.pivotDG.CurrentCell.RowNumber, getTime(wavePattern.Count - 1), getLevel(wavePattern.Count - 1),getSwitch(wavePattern.Count - 1) });
                if (table.DefaultView.Count > table.Rows.Count) table.DefaultView[table.Rows.Count].CancelEdit(); // Mono's grid opens its new row on entering it
            }
            else
            {
                // A row can reach this point with a stale '#', and '#' is what table_ColumnChanged
                // uses to find the pivot.
                if ((int)table.Rows[this.pivotDG.CurrentCell.RowNumber]["#"] != this.pivotDG.CurrentCell.RowNumber)
                {
                    table.Rows[this.pivotDG.CurrentCell.RowNumber]["#"] = this.pivotDG.CurrentCell.RowNumber;
                }
            }
            if ( wavePatternTableRowSelected != null && 
                 selectedPivotIndex != this.pivotDG.CurrentCell.RowNumber) 
            {
                selectedPivotIndex = this.pivotDG.CurrentCell.RowNumber;
                wavePatternTableRowSelected();
            }
            table.DefaultView.AllowNew = table.Rows.Count < WavePatternClass.MAXIMUM_PIVOTS_NUM;
            return;
         }
        private void pivotDG_MouseDown(object sender, MouseEventArgs e)
        {
            if (wavePatternTableEditorSelected != null)
            {
                wavePatternTableEditorSelected();
            }

        }

        /// <summary>
        /// Writes one line per pivot as time, level and switch separated by tabs, with no newline
        /// after the last line. The values are always absolute, whatever the display mode. Passing
        /// true keeps the text on the clipboard after the application exits.
        /// </summary>
        public void copyPatternToClipboard()
        {
            String cliptext ="";
            for (int i = 0; i < wavePattern.Count; i++)
            {
                cliptext = cliptext + wavePattern[i].Time.Value.ToString() + "\t";
                cliptext = cliptext + wavePattern[i].Level.Value.ToString() + "\t";
                cliptext = cliptext + this.getSwitch(i).ToString();
                if ( i != wavePattern.Count - 1 )
                {
                    cliptext = cliptext + "\n";
                }
            }
            Clipboard.SetDataObject(cliptext, true);
        }

        /// <summary>
        /// Replaces the whole pattern with pivots parsed from clipboard text and returns true only
        /// when the pattern was replaced. Every line is checked before the model changes, so any
        /// error shows a message, returns false and leaves the pattern as it was.
        /// </summary>
        public bool pastePatternFromClipboard()
        {
            Regex reg = new Regex(@"\s+");
            String cliptext;
            bool isChanged = false;
            IDataObject ret = Clipboard.GetDataObject();
            if (ret.GetDataPresent(DataFormats.Text))
            {
                ArrayList pivots = new ArrayList();
                cliptext = (string)ret.GetData(DataFormats.Text);
                // Lines are split on '\n'; a trailing '\r' from Windows line endings is removed by
                // the Trim below.
                String[] clipdata = cliptext.Split('\n');

                for (int i = 0; i < clipdata.Length; i++)
                {
                    String[] data = reg.Split(clipdata[i].Trim());
                    // Blank lines are skipped; any other line needs two or three
                    // whitespace-separated fields.
                    if (!(data.Length == 1 && data[0] == ""))
                    {
                        if (data.Length != 2 && data.Length != 3)
                        {
                            MessageBox.Show("The clipboard data was not transformed to a pattern.", "Invalid Data Format",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
                            return false;
                        }
                        else
                        {
                            try
                            {
                                double time = double.Parse(data[0]);
                                double level = double.Parse(data[1]);
                                bool flag = true;
                                // An optional third field of 0 disables the pivot, and a missing
                                // third field leaves it enabled; e.g. "1e-6 1.0 0" gives time
                                // 1e-6, level 1.0, switch off.
                                if (data.Length == 3)
                                {
                                    double switchValue = double.Parse(data[2]);
                                    if (switchValue == 0) flag = false;
                                }
                                // The first pivot must be at time 0.
                                if (pivots.Count == 0 && time != 0)
                                {
                                    throw new ExceptionTimeLimitError(resources.GetString("TimeValueNotZero.NlsMessage"));
                                }
                                if (pivots.Count != 0)
                                {
                                    // Each time must be later than the previous one by at most
                                    // 0.67108863; e.g. after 0.1, times of 0.1 or 0.8 fail while
                                    // 0.5 passes.
                                    if (time <= ((Pivot)pivots[pivots.Count - 1]).Time.T ||
                                        (time - ((Pivot)pivots[pivots.Count - 1]).Time.T > 0.67108863))
                                    {
                                        throw new ExceptionTimeLimitError(resources.GetString("TimeValueInvalid.NlsMessage"));
                                    }                                                    
                                }
                                pivots.Add(new Pivot(new Voltage(level), new Time(time), flag));

                            }
                            catch (ExceptionTimeLimitError ex)
                            {
                                MessageBox.Show(ex.Message, "Invalid Data Format",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button1);
                                return false;
                            }
                            catch (Exception exc)
                            {
                                string errmsg = exc.Message;
                                MessageBox.Show("The clipboard data was not transformed to a pattern.", "Invalid Data Format",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button1);
                                return false;
                            }
                        }
                    }
                }
                Cursor prev = Cursor.Current;
                this.Cursor = Cursors.WaitCursor;
                this.SuspendLayout();
                pivotDG.SuspendLayout();
                // CurrentCellChanged is detached while the model is cleared, so the emptied grid
                // can't append a pivot; the finally block attaches it again.
                pivotDG.CurrentCellChanged -= new EventHandler(pivotDG_CurrentCellChanged);
                try
                {
                    wavePattern.clear();
                }
                finally
                {
                    pivotDG.CurrentCellChanged += new EventHandler(pivotDG_CurrentCellChanged);
                }
                // Refills the model, whose events rebuild the table rows.
                wavePattern.addPivots(pivots);
                pivotDG.ResumeLayout();
                this.ResumeLayout();
                this.Cursor = prev;
                isChanged = true;
            }
            return isChanged;
        }
    }

    /// <summary>
    /// Column that draws cells with a non-null value as black text on AliceBlue and leaves other
    /// cells with the grid's own brushes; it is used for the read-only number column.
    /// </summary>
    public class MyDataGridTextBoxColumn : DataGridTextBoxColumn
    {
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            Object value = this.GetColumnValueAtRow(source, rowNum);
            if (value != null)
            {
                foreBrush = Brushes.Black;
                backBrush = Brushes.AliceBlue;
            }
            base.Paint(g, bounds, source,rowNum, backBrush, foreBrush, alignToRight);
        }
    }
}
