using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The time axis under a graph (and in SetRefPoint): TimeAxisPanel paints its ticks and
	/// labels along the top and places the "Time(s)" label at the bottom centre; the two boxes
	/// at the bottom ends show and set the left (MinTextBox) and right (MaxTextBox) limits.
	/// </summary>
	public class WavePatternTimeAxis : System.Windows.Forms.UserControl {
		#region field and property declaration
		public Label TimeLabel {
			get {
				return this.timeLabel;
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

		public WavePatternTimeAxis() {
			InitializeComponent();
		}

		/// <summary>
		/// TimeAxisPanel sets the label's font at every paint. Mono's Control takes a font
		/// that is only equal (not the same object) as a change and paints again, for ever;
		/// this label, like .NET's, ignores an equal font.
		/// </summary>
		private class AxisLabel : System.Windows.Forms.Label {
			public override Font Font {
				get {
					return base.Font;
				}
				set {
					if (!base.Font.Equals(value)) {
						base.Font = value;
					}
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// TimeLabel returns this as a Label, but Font is virtual, so setting it through that
		/// reference still skips equal fonts.
		/// </summary>
		private AxisLabel timeLabel;
		private AxisTextBox minTextBox;
		private AxisTextBox maxTextBox;

		/// <summary>
		/// At design width 520 the label centres at 210 + 50 = 260, and each box stands 2 px in
		/// from its edge (454 + 64 = 518).
		/// </summary>
		private void InitializeComponent() {
			this.timeLabel = new AxisLabel();
			this.minTextBox = new AxisTextBox();
			this.maxTextBox = new AxisTextBox();
			this.SuspendLayout();
			// 
			// timeLabel
			// 
			this.timeLabel.Font = new System.Drawing.Font("Tahoma", 10, System.Drawing.FontStyle.Bold);
			this.timeLabel.Location = new System.Drawing.Point(210, 40);
			this.timeLabel.Name = "timeLabel";
			this.timeLabel.Size = new System.Drawing.Size(100, 22);
			this.timeLabel.TabIndex = 2;
			this.timeLabel.Text = "Time(s)";
			this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// minTextBox
			// 
			this.minTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.minTextBox.Location = new System.Drawing.Point(2, 40);
			this.minTextBox.Name = "minTextBox";
			this.minTextBox.Size = new System.Drawing.Size(64, 20);
			this.minTextBox.TabIndex = 0;
			// 
			// maxTextBox
			// 
			this.maxTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.maxTextBox.Location = new System.Drawing.Point(454, 40);
			this.maxTextBox.Name = "maxTextBox";
			this.maxTextBox.Size = new System.Drawing.Size(64, 20);
			this.maxTextBox.TabIndex = 1;
			this.maxTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// WavePatternTimeAxis
			// 
			this.Controls.Add(this.timeLabel);
			this.Controls.Add(this.minTextBox);
			this.Controls.Add(this.maxTextBox);
			this.Name = "WavePatternTimeAxis";
			this.Size = new System.Drawing.Size(520, 64);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
