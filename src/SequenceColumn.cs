using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// パタン列の概要の説明です。
	/// </summary>
	public class SequenceColumn : System.Windows.Forms.UserControl{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ){
			// Designer components are released only on an explicit Dispose, while the base cleanup
			// runs on both paths.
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
			this.SuspendLayout();
			// 
			// SequenceColumn
			// 
			this.Name = "SequenceColumn";
			this.ResumeLayout(false);
		}
		#endregion
		public SequenceColumn(){
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
		}
	}
}
