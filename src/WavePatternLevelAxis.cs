using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The level axis left of a graph: LevelAxisPanel paints its ticks and labels along the
	/// right edge and "Amplitude(V)" into LevelLabel at the left; the box at the top shows and
	/// sets the upper limit (MaxTextBox), the box at the bottom the lower one (MinTextBox).
	/// </summary>
	public class WavePatternLevelAxis : System.Windows.Forms.UserControl {
		#region field and property declaration
		public Panel LevelLabel {
			get {
				return this.levelLabel;
			}
		}

		public AxisTextBox MinTextBox {
			get {
				return this.minTextBox;
			}
		}

		public AxisTextBox MaxTextBox {
			get {
				return this.maxTextBox;
			}
		}
		#endregion

		public WavePatternLevelAxis() {
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private System.Windows.Forms.Panel levelLabel;
		private AxisTextBox minTextBox;
		private AxisTextBox maxTextBox;

		/// <summary>
		/// maxTextBox is anchored top-right and minTextBox bottom-right, so on resize they stay at
		/// the two ends of the axis. levelLabel keeps the default top-left anchor and stays at (0,
		/// 100).
		/// </summary>
		private void InitializeComponent() {
			this.levelLabel = new System.Windows.Forms.Panel();
			this.minTextBox = new AxisTextBox();
			this.maxTextBox = new AxisTextBox();
			this.SuspendLayout();
			// 
			// levelLabel
			// 
			this.levelLabel.Location = new System.Drawing.Point(0, 100);
			this.levelLabel.Name = "levelLabel";
			this.levelLabel.Size = new System.Drawing.Size(20, 120);
			this.levelLabel.TabIndex = 2;
			// 
			// maxTextBox
			// 
			this.maxTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.maxTextBox.Location = new System.Drawing.Point(20, 0);
			this.maxTextBox.Name = "maxTextBox";
			this.maxTextBox.Size = new System.Drawing.Size(50, 20);
			this.maxTextBox.TabIndex = 0;
			// 
			// minTextBox
			// 
			this.minTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.minTextBox.Location = new System.Drawing.Point(20, 300);
			this.minTextBox.Name = "minTextBox";
			this.minTextBox.Size = new System.Drawing.Size(50, 20);
			this.minTextBox.TabIndex = 1;
			// 
			// WavePatternLevelAxis
			// 
			this.Controls.Add(this.levelLabel);
			this.Controls.Add(this.maxTextBox);
			this.Controls.Add(this.minTextBox);
			this.Name = "WavePatternLevelAxis";
			this.Size = new System.Drawing.Size(72, 320);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
