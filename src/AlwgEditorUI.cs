/*
 * Hosts a sequence editor filling the left 650 pixels and a pattern editor anchored on the right,
 * and exposes both through read-only properties. It also relays synchronization requests:
 * AssertSynchronize raises SynchronizeRequested to every subscriber.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// AlwgEditorUI の概要の説明です。
	/// </summary>
	public class AlwgEditorUI : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components=null;

		private SequenceEditUI sequenceEditUI;

		private PatternEditUI patternEditUI;		

		private EventHandler synchronizeRequested;
		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent(){
			this.sequenceEditUI		= new SequenceEditUI();
			this.patternEditUI		= new PatternEditUI();
			this.SuspendLayout();
			// 
			// sequenceEditUI
			// 
			this.sequenceEditUI.Anchor				= ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.sequenceEditUI.BorderStyle			= System.Windows.Forms.BorderStyle.Fixed3D;
			this.sequenceEditUI.Font				= new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.sequenceEditUI.Location			= new System.Drawing.Point(0, 0);
			this.sequenceEditUI.Name				= "sequenceEditUI";
			this.sequenceEditUI.NumberOfColumns		= 0;
			this.sequenceEditUI.Pattern				= null;
			
			this.sequenceEditUI.Size				= new System.Drawing.Size(650, 560);
			this.sequenceEditUI.TabIndex			= 0;

			this.patternEditUI.Anchor				= ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right);
			this.patternEditUI.Location				= new System.Drawing.Point(650, 0);
			this.patternEditUI.Name					= "patternEditUI";
			this.patternEditUI.Size					= new System.Drawing.Size(150, 563);
			this.patternEditUI.TabIndex				= 1;

			this.Controls.Add(this.patternEditUI);
			this.Controls.Add(this.sequenceEditUI);
			this.Name								= "AlwgEditorUI";
			this.Size								= new System.Drawing.Size(800, 560);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// パターン編集画面のプロパティです。
		/// </summary>
		public PatternEditUI PatternEditUI{
			get{ return this.patternEditUI;}
		}
		/// <summary>
		/// シーケンス編集画面のプロパティです。
		/// </summary>
		public SequenceEditUI SequenceEditUI{
			get{ return this.sequenceEditUI;}
		}

		/// <summary>
		/// The empty Fallback handler is attached here so the delegate is never null, letting
		/// AssertSynchronize invoke it without a null check even when nobody has subscribed.
		/// </summary>
		public AlwgEditorUI(){InitializeComponent();/*この呼び出しは、Windows.Forms フォーム デザイナで必要です。*/		this.synchronizeRequested += new EventHandler(this.Fallback);
		}
		
		/// <summary>
		/// Calls every handler added through SynchronizeRequested, plus Fallback, with this control
		/// as sender.
		/// </summary>
		public void AssertSynchronize(){this.synchronizeRequested(this, EventArgs.Empty);}
		private void Fallback(object sender, EventArgs e){}
		public event EventHandler SynchronizeRequested{add{this.synchronizeRequested += value;} remove{this.synchronizeRequested -= value;}}
	}
}
