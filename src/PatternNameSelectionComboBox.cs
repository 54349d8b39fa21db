/*
 * A drop-down that lists "" followed by the pattern names from the pattern list proxy, so a combo
 * index equals the pattern index + 1 and index 0 means no pattern. Initialize must run before
 * PatternName is used: it fills the items, selects the given pattern, and subscribes to list and
 * name changes, which Dispose unsubscribes. A user's selection goes to the parent panel's
 * ChangePattern, and the button asks the parent editor to edit this cell's pattern.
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
	/// パタンシーケンスのコンボボックスだ。
	/// </summary>
	public class PatternNameSelectionComboBox : ButtonedComboBoxField{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private PatternNameSelectionPanel parentUI;
		private PatternEditUI patternEditUI;
		private IAlwgPatternListProxy patternList;
		/// <summary>
		/// Set while PatternName changes the selection, so that programmatic selections are not
		/// reported to the parent as user changes.
		/// </summary>
		private bool changingSelectedIndex;

		protected override void Dispose( bool disposing ){
			if( disposing ){
				if (components != null){
					components.Dispose();
				}
				if (patternList != null){
					// Removing with new delegates works because delegate equality compares target
					// and method.
					patternList.ListChanged -= new System.EventHandler(this.patternList_ListChanged);
					patternList.NameChanged -= new System.EventHandler(this.patternList_NameChanged);
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナ生成のコード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternNameSelectionComboBox));
			this.SuspendLayout();
			// 
			// comboBox
			// 
			this.comboBox.Font = new System.Drawing.Font("Tahoma", 9F);
			this.comboBox.Size = new System.Drawing.Size(120, 22);
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			this.comboBox.Validating += new System.ComponentModel.CancelEventHandler(this.comboBox_Validating);
			// 
			// button
			// 
			this.button.Image		= ((System.Drawing.Image)(resources.GetObject("button.Image")));
			this.button.Click		+= new System.EventHandler(this.button_Click);
			// 
			// PatternNameSelectionComboBox
			//
			this.Font = new System.Drawing.Font("Tahoma", 9F);
			this.Items = new object[0];
			this.Name = "PatternNameSelectionComboBox";
			this.SelectedItems = new object[] {
													""};
			this.ResumeLayout(false);

		}
		#endregion
		public PatternNameSelectionPanel ParentUI{set{parentUI = value;}}
		/// <summary>
		/// パターン名を設定するプロパティだ。
		/// </summary>
		public string PatternName{
			set{
				// With names A, B, C, the value "B" matches at i=1 and selects index 2; an unknown
				// name leaves index 0, the blank entry.
				int selectedIndex = 0;
				for(int i = 0; i< patternList.Proxy.Count; i ++){
					if(patternList.Proxy[i].Name.Equals(value)){
						selectedIndex = i + 1;
						break;
					}
				}
				changingSelectedIndex = true;
				comboBox.SelectedIndex = selectedIndex;
				changingSelectedIndex = false;
			}
		}
		public event EventHandler GotFieldFocus{add{comboBox.GotFocus += value;} remove{comboBox.GotFocus -= value;}}
		public event EventHandler LostFieldFocus{add{comboBox.LostFocus += value;} remove{comboBox.LostFocus -= value;}}
		public PatternNameSelectionComboBox(){
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
			changingSelectedIndex = false;
		}

		public void Initialize(IAlwgPatternListProxy list, IAlwgPattern pattern, PatternEditUI patternEditUI){
			this.patternList = list;
			// The leading blank entry creates the +1 offset between combo indices and pattern
			// indices.
			this.comboBox.Items.Add("");
			this.comboBox.Items.AddRange(list.PatternNames);
			PatternName = pattern.Name;
			this.patternEditUI = patternEditUI;
			this.patternList.ListChanged += new System.EventHandler(this.patternList_ListChanged);
			this.patternList.NameChanged += new System.EventHandler(this.patternList_NameChanged);
		}

		private void button_Click(object sender, System.EventArgs e){
			parentUI.ParentUI.EditPattern(parentUI.Column, parentUI.Row);
		}

		private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e){
			// Reports only user selections of a real item, and only once a parent panel is
			// attached.
			if(!changingSelectedIndex && (parentUI != null) && (comboBox.SelectedIndex >= 0)){
				parentUI.ChangePattern(comboBox.SelectedItem.ToString());
			}
		}

		/// <summary>
		/// Rewrites the items from index 1 in place, appends any that are missing, trims extras,
		/// and then reselects the previously selected name; if that name is gone, it selects the
		/// blank entry. This SelectedIndex assignment is not guarded by changingSelectedIndex, so a
		/// changed index reaches the parent panel like a user selection.
		/// </summary>
		private void patternList_ListChanged(object sender, System.EventArgs e){
			int beforeIndex = comboBox.SelectedIndex;
			string selectedPatternName = (comboBox.SelectedIndex>=0)? comboBox.SelectedItem.ToString() : string.Empty;
			string[] patternNames = patternList.PatternNames;
			int selection = 0;
			int i = 1;
			foreach(string name in patternNames){
				if(i >= comboBox.Items.Count){
					comboBox.Items.Add(name);
				} else if(!name.Equals(comboBox.Items[i])){
					comboBox.Items[i] = name;
				}

				if((selection == 0) && (name == selectedPatternName)){
					selection = i;
				}
				i++;
			}
			while(comboBox.Items.Count > i){
				comboBox.Items.RemoveAt(i);
			}
			comboBox.SelectedIndex = selection;
		}

		/// <summary>
		/// Same in-place item sync as ListChanged, but without reselecting by name, so the selected
		/// position keeps pointing at the renamed entry.
		/// </summary>
		private void patternList_NameChanged(object sender, System.EventArgs e){
			int beforeIndex = comboBox.SelectedIndex;
			string[] patternNames = patternList.PatternNames;
			int i = 1;
			foreach(string name in patternNames){
				if(i >= comboBox.Items.Count){
					comboBox.Items.Add(name);
				} else if(!name.Equals(comboBox.Items[i])){
					comboBox.Items[i] = name;
				}
				i++;
			}
			while(comboBox.Items.Count > i){
				comboBox.Items.RemoveAt(i);
			}
		}

		private void comboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e){
			// Text that matches no item leaves the index at -1, so it is reset to the blank entry.
			if(comboBox.SelectedIndex < 0){comboBox.SelectedIndex = 0;}
		}
	}
}
