using System;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// A Panel that paints through a back buffer, so that the graph pane and its cursors
	/// don't flicker while they are redrawn; it accepts a transparent BackColor (the cursors).
	/// </summary>
	public class BufferedPanel : System.Windows.Forms.Panel {
		public BufferedPanel() {
			// Double buffering only takes effect with UserPaint and AllPaintingInWmPaint set as
			// well, so dropping either brings the flicker back.
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
		}
	}
}
