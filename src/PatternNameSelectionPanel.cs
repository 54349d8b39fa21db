/*
 * One cell of the sequence grid: a combo box choosing the pattern at (column, row). Selection
 * state is owned by the parent SequenceEditUI and mirrored here through IsClicked; a selected cell
 * turns cyan and offers its own Cancel / Edit Pattern menu. Left clicks, double clicks and the
 * menu send the cell's column and row to the parent's PatternClicked and EditPattern, and combo
 * selections reach the parent's ChangePattern.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.B1500.GuiModels;

using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// パタンシーケンスの列を選択するパネルだ。
	/// </summary>
	/// <seealso cref="ColumnSelectionPanel"/>
	/// <seealso cref="PatternNameSelectionComboBox"/>
	public class PatternNameSelectionPanel : System.Windows.Forms.UserControl{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;
		private PatternNameSelectionComboBox patternNameSelectionComboBox;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem contextMenu_Cancel;
		private System.Windows.Forms.MenuItem contextMenu_EditPattern;

		private SequenceEditUI parentUI;
		private System.Windows.Forms.ContextMenu parentContextMenu;

		private string patternName;
		private int column;
		private int row;
		/// <summary>
		/// Local copy of the selection state, used to toggle on click; UpdateStatus and the Column
		/// setter refresh it from the parent.
		/// </summary>
		private bool clicked;
		protected override void Dispose(bool disposing){
			if(disposing){if(components != null){components.Dispose();}}
			base.Dispose(disposing);
		}
		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent(){
			this.patternNameSelectionComboBox = new Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.PatternNameSelectionComboBox();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.contextMenu_Cancel = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.contextMenu_EditPattern = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// patternNameSelectionComboBox
			// 
			this.patternNameSelectionComboBox.DrawMode = System.Windows.Forms.DrawMode.Normal;
			this.patternNameSelectionComboBox.Font = new System.Drawing.Font("Tahoma", 9F);
			this.patternNameSelectionComboBox.Items = new object[0];
			this.patternNameSelectionComboBox.Location = new System.Drawing.Point(10, 10);
			this.patternNameSelectionComboBox.Name = "patternNameSelectionComboBox";
			this.patternNameSelectionComboBox.SelectedIndex = -1;
			this.patternNameSelectionComboBox.SelectedItems = new object[] {
																			   ""};
			this.patternNameSelectionComboBox.SelectionLength = -1;
			this.patternNameSelectionComboBox.SelectionOnly = false;
			this.patternNameSelectionComboBox.SelectionStart = -1;
			this.patternNameSelectionComboBox.Size = new System.Drawing.Size(140, 20);
			this.patternNameSelectionComboBox.TabIndex = 0;
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.contextMenu_Cancel,
																						this.menuItem3,
																						this.contextMenu_EditPattern});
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
			// contextMenu_EditPattern
			// 
			this.contextMenu_EditPattern.Index = 2;
			this.contextMenu_EditPattern.Text = "Edit Pattern";
			this.contextMenu_EditPattern.Click += new System.EventHandler(this.contextMenu_EditPattern_Click);
			// 
			// PatternNameSelectionPanel
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.Controls.Add(this.patternNameSelectionComboBox);
			this.Name = "PatternNameSelectionPanel";
			this.Size = new System.Drawing.Size(160, 40);
			this.Click += new System.EventHandler(this.patternNameSelectionPanel_Click);
			this.DoubleClick += new System.EventHandler(this.patternNameSelectionPanel_Double_Click);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.patternNameSelectionPanel_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.patternNameSelectionPanel_MouseUp);
			this.ResumeLayout(false);
		}
		#endregion
		public SequenceEditUI ParentUI{get{return parentUI;}set{parentUI = value;}}
		public ContextMenu ParentContextMenu{set{parentContextMenu = value;}}
		public int Column{
			get{ return column;}
			set{
				// Recomputes selection only when the column actually changes, using the current
				// row; parentUI must already be set.
				if(column != value){
					column = value;
					clicked = parentUI.IsClicked(column, row);
					if(clicked){
						this.ContextMenu = contextMenu;
						this.BackColor = Color.FromArgb(128,255,255);
					} else{
						this.ContextMenu = parentContextMenu;
						this.BackColor = Color.FromArgb(224,224, 224);
					}
				}
			}
		}
		public int Row{ get{ return row;} set{ row = value;}}
		/// <summary>
		/// Changes only the displayed selection; the combo suppresses the change, so the parent's
		/// ChangePattern is not called.
		/// </summary>
		public string PatternName{set{patternNameSelectionComboBox.PatternName = value;}}
		public bool Clicked{get{ return clicked;} set{clicked = value;}}
		public event EventHandler GotFieldFocus{add{ patternNameSelectionComboBox.GotFieldFocus += value;}remove{ patternNameSelectionComboBox.GotFieldFocus -= value;}}
		public event EventHandler LostFieldFocus{add{ patternNameSelectionComboBox.LostFieldFocus += value;}remove{ patternNameSelectionComboBox.LostFieldFocus -= value;}}
		/// <summary>
		/// The last mouse button seen on MouseDown or MouseUp, used to ignore non-left clicks in
		/// the Click handler.
		/// </summary>
		private MouseButtons button = MouseButtons.Left;
		public PatternNameSelectionPanel(IAlwgPatternListProxy list, IAlwgPattern pattern, PatternEditUI patternEditUI){
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			if(components == null){
				components = new System.ComponentModel.Container();
			}
			components.Add(this.contextMenu);
			// Initialize runs before ParentUI is attached, so the initial selection is not
			// reported as a pattern change.
			patternNameSelectionComboBox.Initialize(list, pattern, patternEditUI);
			patternNameSelectionComboBox.ParentUI = this;
			patternName = pattern.Name;
		}

		private void patternNameSelectionPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e){
			button = e.Button;
		}
		private void patternNameSelectionPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e){
			button = e.Button;
		}
		private void patternNameSelectionPanel_Click(object sender, System.EventArgs e){
			if(button.Equals(MouseButtons.Left)){
				// Passes the negated state so each left click toggles this cell, then the parent
				// repaints the whole grid.
				parentUI.PatternClicked(!clicked, column, row);
				parentUI.UpdateStatus();
			}
		}
		public void UpdateStatus(){
			// Takes the selection from the parent and applies the matching color, menu and local
			// flag.
			if(parentUI.IsClicked(column, row)){
				this.ContextMenu = contextMenu;
				this.BackColor = Color.FromArgb(128,255,255);
				clicked = true;
			} else{
				this.ContextMenu = parentContextMenu;
				this.BackColor = Color.FromArgb(224,224, 224);
				clicked = false;
			}
		}
		/// <summary>
		/// Selects by combo index rather than by name, so index 0 is the blank entry and index i+1
		/// is pattern i.
		/// </summary>
		public void Selected(int index){this.patternNameSelectionComboBox.SelectedIndex = index;}

		private void contextMenu_Popup(object sender, EventArgs e) {
		}
		private void patternNameSelectionPanel_Double_Click(object sender, EventArgs e){
			EditPattern();
		}

		private void contextMenu_EditPattern_Click(object sender, System.EventArgs e){
			EditPattern();
		}
		private void EditPattern(){parentUI.EditPattern(column, row);}
		public void ChangePattern(string patternName){
			// Keeps the name locally, then asks the parent to store it at this cell's column and
			// row.
			this.patternName = patternName;
			parentUI.ChangePattern(column, row, this.patternName);
		}
	}
}
