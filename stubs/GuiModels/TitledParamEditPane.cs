// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// a pane with a caption at the top and a panel below it for the pane's controls.
using System;
using System.Windows.Forms;

namespace Agilent.B1500.GuiModels
{
	public class TitledParamEditPane : UserControl
	{
		protected Label label_Caption = new Label();
		protected Panel basepanel = new Panel();

		public TitledParamEditPane()
		{
			this.SuspendLayout();
			this.label_Caption.Dock = DockStyle.Top;
			this.basepanel.Dock = DockStyle.Fill;
			this.Controls.Add(this.basepanel);
			this.Controls.Add(this.label_Caption);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Fits the base panel to the pane at once, even while a subclass's designer code has layout suspended,
		/// so that the anchored controls it puts in the base panel keep their distances to the pane's edges.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			int top = this.label_Caption.Height;
			this.basepanel.SetBounds(0, top, this.ClientSize.Width, Math.Max(0, this.ClientSize.Height - top));
		}
	}
}
