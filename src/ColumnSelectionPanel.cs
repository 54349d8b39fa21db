/*
 * One column of the pattern-sequence grid. It holds a 1-based column label, a repeat-count field
 * bound to the sequence's repetition list, and a vertical stack of PatternNameSelectionPanel rows.
 * Its static helpers compute the pixel layout that the parent uses to place columns. Selection
 * state lives in the parent SequenceEditUI: clicks are forwarded to ColumnClicked, and
 * UpdateStatus repaints from ClickedColumns. Setting Column calls RefreshStatus, which rebinds
 * each row to the pattern at [row][column]. RowsCount adds or drops rows at the end, while
 * InsertRow, RemoveRow and SwapRow renumber and reposition the rows they affect.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.B1500.GuiModels;

using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// パタンシーケンスの列部選択パネルのユーザインターフェース
	/// </summary>
	/// <seealso cref="PatternNameSelectionPanel"/>
	/// <seealso cref="PatternNameSelectionComboBox"/>
	public class ColumnSelectionPanel : System.Windows.Forms.UserControl, IMessaging{
		/// <summary>
		/// Layout constants in pixels. Columns are 190 apart starting at x=10, and rows are 50
		/// apart starting at y=100, below the label and the repeat field.
		/// </summary>
		private const int panelOffsetX = 10;
		private const int panelWidth = 190;
		private const int rowOffsetX = 10;
		private const int rowOffsetY = 100;
		private const int rowHeight = 50;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem contextMenu_Cancel;
		private System.Windows.Forms.MenuItem contextMenu_EditColumn;
		private System.Windows.Forms.MenuItem menuItem3;

		private System.Windows.Forms.Label columnNoField;
		private RepeatCountTextField repeatCountTextField;

		private SequenceEditUI parentUI;
		private System.Windows.Forms.ContextMenu parentContextMenu;

		private int column;
		private bool clicked;
		private bool focused;

		private ArrayList rows;

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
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
		private void InitializeComponent(){
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.contextMenu_Cancel = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.contextMenu_EditColumn = new System.Windows.Forms.MenuItem();
			this.columnNoField = new System.Windows.Forms.Label();
			this.repeatCountTextField = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.RepeatCountTextField();
			this.SuspendLayout();
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.contextMenu_Cancel, this.menuItem3, this.contextMenu_EditColumn});
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// contextMenu_Cancel
			// 
			this.contextMenu_Cancel.Index = 0;
			this.contextMenu_Cancel.Text = "Cancel";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// contextMenu_EditColumn
			// 
			this.contextMenu_EditColumn.Index = 2;
			this.contextMenu_EditColumn.Text = "Edit Column";
			this.contextMenu_EditColumn.Click += new System.EventHandler(this.contextMenu_EditColumn_Click);
			// 
			// columnNoField
			// 
			this.columnNoField.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.columnNoField.Location = new System.Drawing.Point(30, 20);
			this.columnNoField.Name = "columnNoField";
			this.columnNoField.Size = new System.Drawing.Size(120, 20);
			this.columnNoField.TabIndex = 0;
			this.columnNoField.Text = "0";
			this.columnNoField.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// repeatCountTextField
			// 
			this.repeatCountTextField.BorderStyle = BorderStyle.Fixed3D;
			this.repeatCountTextField.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.repeatCountTextField.Location = new System.Drawing.Point(30, 50);
			this.repeatCountTextField.Name = "repeatCountTextField";
			this.repeatCountTextField.Proxy = null;
			this.repeatCountTextField.ReadOnly = false;
			this.repeatCountTextField.Size = new System.Drawing.Size(120, 24);
			this.repeatCountTextField.TabIndex = 1;
			this.repeatCountTextField.ToggledNumericKeyPadButton = false;

			// 
			// ColumnSelectionPanel
			// 
			this.BackColor	= System.Drawing.Color.Silver;
			this.Controls.Add(this.repeatCountTextField);
			this.Controls.Add(this.columnNoField);
			this.Name		= "ColumnSelectionPanel";
			this.Size		= new System.Drawing.Size(180, 1042);
			this.Click += new System.EventHandler(this.columnSelectionPanel_Click);
			this.DoubleClick += new System.EventHandler(this.columnSelectionPanel_DoubleClick);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.columnSelectionPanel_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.columnSelectionPanel_MouseUp);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// ポジション計測専用のメソッドだ。
		/// </summary>
		/// <param name="column">パタン列番号だぜ。</param>
		/// <returns>パタン列番号 x パネルの幅 + 10ポジションだ。</returns>
		public static int GetOffsetX(int column){
			// Left edge of a column; for column 2 this is 10 + 190*2 = 390.
			return panelOffsetX + panelWidth*column;
		}
		/// <summary>
		/// ポジション計測専用のメソッドさ。
		/// </summary>
		/// <param name="columnsCount">パタン列数だ。</param>
		/// <returns>パタン列数 x パネル幅 + 10 ポジションね。</returns>
		public static int GetTotalWidth(int columnsCount){
			// Same formula as GetOffsetX, so it is the x just past the last column; for 3 columns
			// it is 10 + 570 = 580.
			return panelOffsetX+panelWidth*columnsCount;
		}
		/// <summary>
		/// ポジション計測専用のメソッドです。
		/// </summary>
		/// <param name="rowsCount">パタン列の行数です。</param>
		/// <returns>行数 x 行高 + 100 ポジション。</returns>
		public static int GetTotalHeight(int rowsCount){
			// Panel height for a given row count; for 3 rows it is 100 + 50*3 = 250.
			return rowOffsetY+rowHeight* rowsCount;
		}
		/// <summary>
		/// クラスフィールド値専用メソッドです。
		/// </summary>
		public static int GetWidth(){
			return panelWidth;
		}
		/// <summary>
		/// 列番号のプロパティだ。
		/// </summary>
		public int Column{ get{ return column;} set{ if(column != value) {column = value; RefreshStatus(); Update();}}}
		/// <summary>
		/// 行数のプロパティだ。
		/// </summary>
		public int RowsCount{
			get{
				return rows.Count;
			}
			// Appends or drops rows only at the end until the count matches, then resizes;
			// AdjustHeight runs even when the count is unchanged. Appended rows come from
			// CreateRow, which needs parentUI.AlwgData to be non-null.
			set{
				if(value > rows.Count){
					while(value > rows.Count){PushRow();}
				} else if(value < rows.Count){
					while(value < rows.Count){PopRow();}
				}
				AdjustHeight();
			}
		}
		private void AdjustHeight(){this.Height = GetTotalHeight(this.RowsCount);}
		public PatternNameSelectionPanel this[int rowIndex]{get{return (PatternNameSelectionPanel)this.rows[rowIndex];}}
		/// <summary>
		/// True while the repeat field or any row's combo box has focus, tracked through their
		/// GotFieldFocus and LostFieldFocus events.
		/// </summary>
		public bool FieldFocused{ get{ return focused;} }
		/// <summary>
		/// The last mouse button seen on MouseDown or MouseUp; Click carries no button, so the
		/// Click handler reads this field to ignore non-left clicks.
		/// </summary>
		private MouseButtons button = MouseButtons.Left;
		public ColumnSelectionPanel(SequenceEditUI parentUI){
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			if(components == null){
				components = new System.ComponentModel.Container();
			}
			// Registering the context menu makes it get disposed together with this control.
			components.Add(this.contextMenu);
			
			// A column of -1 means no column is assigned yet: UpdateStatus hides the panel, and
			// RefreshStatus skips rebinding.
			column = -1;
			clicked = false;
			focused = false;

			// The repeat field gets a proxy only when data exists; otherwise its Proxy stays null,
			// and RefreshStatus checks for that.
			if(parentUI.AlwgData != null){
				this.repeatCountTextField.Proxy = new RepeatCountProxy(parentUI.AlwgData.Proxy.PatternSequenceList.RepetitionList);
			}
			
			this.parentUI			= parentUI;
			this.parentContextMenu	= parentUI.PopupMenu;
			this.repeatCountTextField.ParentUI = parentUI;
			this.repeatCountTextField.GotFieldFocus += new EventHandler(this.selectionPanel_GotFieldFocus);
			this.repeatCountTextField.LostFieldFocus += new EventHandler(this.selectionPanel_LostFieldFocus);
			this.rows				= new ArrayList();
			this.columnNoField.Click += new EventHandler(this.columnNoField_Click);
		}

		private void PushRow(){
			// Passing rows.Count as the index makes the new row the last one.
			PatternNameSelectionPanel newRow = CreateRow(rows.Count);
			this.rows.Add(newRow);
			this.Controls.Add(newRow);
		}

		private PatternNameSelectionPanel CreateRow(int row){
			IAlwgPatternListProxy				patternList			= parentUI.AlwgData.PatternList;
			IAlwgPatternSequenceList	sequenceList		= parentUI.AlwgData.Proxy.PatternSequenceList;
			// Uses the cell [row][column] when that sequence row exists and the sequence is
			// non-empty, with an out-of-range column clamped to 0. Otherwise it uses
			// DefaultPattern. For example, while column is still -1, row 1 of a 4-long sequence
			// takes cell [1][0].
			IAlwgPattern		pattern				= ((row < parentUI.AlwgData.Proxy.PatternSequenceList.Count)
																	&& (sequenceList.SequenceLength > 0))?
																	sequenceList[row][(column >= 0) && (column < sequenceList.SequenceLength)? column : 0]:
																	sequenceList.DefaultPattern;
			PatternNameSelectionPanel newRow = new PatternNameSelectionPanel(patternList, pattern, parentUI.Pattern);
			// Row 2 is placed at (10, 100 + 50*2) = (10, 200).
			newRow.Location				= new Point(rowOffsetX, rowOffsetY+rowHeight*row);
			// ParentUI must be set before Column, because the Column setter calls
			// parentUI.IsClicked.
			newRow.ParentUI				= this.parentUI;
			newRow.ParentContextMenu	= this.parentUI.PopupMenu;
			newRow.Column				= this.column;
			newRow.Row					= row;
			newRow.Visible				= true;
			newRow.GotFieldFocus += new EventHandler(this.selectionPanel_GotFieldFocus);
			newRow.LostFieldFocus += new EventHandler(this.selectionPanel_LostFieldFocus);
			// Tab order starts at 1 for rows, since the repeat field has TabIndex 1 and the label
			// 0.
			newRow.TabIndex				= row + 1;
			return newRow;
		}
		private void PopRow(){
			// Does nothing on an empty list.
			if(rows.Count > 0){
				Control row = (Control)this.rows[rows.Count - 1];
				rows.RemoveAt(rows.Count - 1);
				this.Controls.Remove(row);
				row.Dispose();
			}
		}
		private void columnSelectionPanel_Click(object sender, EventArgs e){
			// Passes the negated selection state so each left click toggles this column's
			// selection, then has the parent repaint everything.
			if(button.Equals(MouseButtons.Left)){
				this.parentUI.ColumnClicked(!clicked, column);
				this.parentUI.UpdateStatus();
			}
		}
		public void RefreshStatus(){
			// The label shows column+1, so an unassigned column (-1) reads "0".
			this.columnNoField.Text = (column+1).ToString();
			IAlwgPattern pattern;
			if(column >= 0){
				// Points the repeat-count proxy at this column so the field edits this column's
				// repetition value.
				if(this.repeatCountTextField.Proxy != null) {this.repeatCountTextField.Proxy.Indices = new int[]{column};}
				foreach(PatternNameSelectionPanel row in this.rows){
					// Each row reads the pattern at its own Row index in this column, so Row must
					// already match the row's position in the sequence.
					pattern = parentUI.AlwgData.Proxy.PatternSequenceList[row.Row][column];
					row.PatternName	= pattern.Name;
					row.Column		= column;
				}
			}
		}
		public void UpdateStatus(){
			if(column < 0){
				Visible = false;
				return;
			}
			Visible = true;
			clicked = false;
			// Recomputes selection by scanning the parent's clicked columns rather than trusting
			// the local flag.
			foreach(int c in parentUI.ClickedColumns){if(c == column){clicked = true; break;}}
			if(clicked){
				// A selected column shows cyan and offers its own Cancel / Edit Column menu; an
				// unselected one falls back to the parent's menu.
				this.ContextMenu = this.contextMenu;
				this.BackColor	= Color.FromArgb(128,255,255);
			} else{
				this.ContextMenu = this.parentContextMenu;
				this.BackColor	= Color.Silver;
			}
			
			foreach(PatternNameSelectionPanel row in this.rows){row.UpdateStatus();}
		}

		public void UpdateRepeatCountField(){
			this.repeatCountTextField.UpdateField();
		}
		private void contextMenu_Popup(object sender, EventArgs e){
			// Refreshes repeat counts before the menu opens, and disables Edit Column while the
			// sequence list is empty.
			this.parentUI.UpdateRepeatCount();
			contextMenu_EditColumn.Enabled = (this.parentUI.AlwgData.Proxy.PatternSequenceList.Count > 0);
		}
		private void contextMenu_EditColumn_Click(object sender, EventArgs e){
			EditColumn();
		}
		private void columnSelectionPanel_DoubleClick(object sender, EventArgs e){
			EditColumn();
		}
		private void columnSelectionPanel_MouseDown(object sender, MouseEventArgs e) {
			button = e.Button;
		}

		private void columnSelectionPanel_MouseUp(object sender, MouseEventArgs e) {
			button = e.Button;
		}

		private void EditColumn(){
			// Ignores requests when the sequence list is empty, for both double-click and the menu
			// item.
			if(this.parentUI.AlwgData.Proxy.PatternSequenceList.Count > 0){parentUI.EditColumn(column);}
		}
		public void SetMessenger(IMessenger messenger){this.repeatCountTextField.Coordinator.Messenger = messenger;}
		/// <summary>
		/// Clicks on the label do not raise the panel's Click, so they are handled here; unlike the
		/// panel handler, this one does not check the mouse button and repaints only this column.
		/// </summary>
		public void columnNoField_Click(object sender, System.EventArgs e){
			this.parentUI.ColumnClicked(!clicked, column);
			this.UpdateStatus();
		}
		private void selectionPanel_GotFieldFocus(object sender, EventArgs e){focused = true;}
		private void selectionPanel_LostFieldFocus(object sender, EventArgs e){focused = false;}

		public void InsertRow(int rowIndex){
			PatternNameSelectionPanel newRow = CreateRow(rowIndex);
			this.rows.Insert(rowIndex, newRow);
			this.Controls.Add(newRow);
			// Rows after the insertion shift down one slot. Inserting at 1 into three rows moves
			// the old rows 1 and 2 to indices 2 and 3, at y 200 and 250.
			for(int i = rowIndex + 1; i < this.rows.Count; i++){
				PatternNameSelectionPanel r = (PatternNameSelectionPanel)this.rows[i];
				r.Row = i;
				r.Location = new Point(rowOffsetX, rowOffsetY + (rowHeight*(i)));
				r.TabIndex = i + 1;
			}

			AdjustHeight();
		}

		public void RemoveRow(int rowIndex){
			Control row = (Control)this.rows[rowIndex];
			this.rows.RemoveAt(rowIndex);
			this.Controls.Remove(row);
			row.Dispose();
			// Rows after the removed one move up one slot and take its index, position and tab
			// order.
			for(int i = rowIndex; i < this.rows.Count; i++){
				PatternNameSelectionPanel r = (PatternNameSelectionPanel)this.rows[i];
				r.Row = i;
				r.Location = new Point(rowOffsetX, rowOffsetY + (rowHeight*(i)));
				r.TabIndex = i + 1;
			}

			AdjustHeight();
		}

		public void SwapRow(int rowIndex1, int rowIndex2){
			object temp = this.rows[rowIndex1];
			this.rows[rowIndex1] = this.rows[rowIndex2];
			this.rows[rowIndex2] = temp;
			PatternNameSelectionPanel r;
			// Only the two swapped panels are renumbered and moved. The height is unchanged and no
			// pattern data is touched.
			foreach(int i in new int[]{rowIndex1, rowIndex2}){
				r = (PatternNameSelectionPanel)rows[i];
				r.Row = i;
				r.Location = new Point(rowOffsetX, rowOffsetY + (rowHeight*(i)));
				r.TabIndex = i + 1;
			}
		}
		public void UpdateView(){
			// Refreshes the repeat count only when this column exists in the current sequence.
			if( ( this.column >= 0 ) && ( this.column < this.parentUI.AlwgData.Proxy.PatternSequenceList.SequenceLength ) ) {
				this.repeatCountTextField.UpdateField();
			}
		}
	}
}
