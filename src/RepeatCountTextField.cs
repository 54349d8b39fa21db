/*
 * A numeric text field for one column's repeat count. Setting Proxy wires the RepeatCountProxy's
 * CountProxy into the inherited coordinator. UpdateField reads the coordinator's value back and
 * shows it as an integer. Focus changes of the inner text box are exposed as GotFieldFocus and
 * LostFieldFocus, which the column panel uses to track field focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// 反復数フィールドだよって
	/// </summary>
	public class RepeatCountTextField : Agilent.B1500.GuiModels.TextBoxNumericFieldForTransparent{

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private SequenceEditUI parentUI;
		private RepeatCountProxy proxy;
		protected override void Dispose( bool disposing ){
			if( disposing ){if (components != null){components.Dispose();}}
			base.Dispose( disposing );
		}
		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepeatCountTextField));
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// keypadButton
			// 
			this.keypadButton.Image = ((System.Drawing.Image)(resources.GetObject("keypadButton.Image")));
			// 
			// textBox
			// 
			this.textBox.TabIndex = 1;
			// 
			// RepeatCountTextField
			// 
			this.Name = "RepeatCountTextField";
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		public SequenceEditUI ParentUI{set{parentUI = value;}}
		public RepeatCountProxy Proxy{
			get{return proxy;}
			set{
				proxy = value;
				// A null proxy is stored, but the coordinator keeps whatever proxy it had before.
				if(proxy != null) base.Coordinator.Proxy = Proxy.CountProxy;
			}
		}
		public event EventHandler GotFieldFocus{add{textBox.GotFocus += value;} remove{textBox.GotFocus -= value;}}
		public event EventHandler LostFieldFocus{add{textBox.LostFocus += value;} remove{textBox.LostFocus -= value;}}
		public RepeatCountTextField(){
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
		}

		public void UpdateField(){
			// Requires the coordinator's proxy to be set; the value is truncated by the int cast,
			// so 3.0 shows as "3".
			this.Text = ((int)Coordinator.Proxy.GetValue().Value).ToString();
		}
	}
}
