using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The handle of one pivot on the graph pane of a WavePatternGraphEditor.
	/// Location is the pivot's point on the pane: the centre of the handle.
	/// </summary>
	public class PivotGui : IDisposable {
		#region Event declaration
		public delegate void PivotSelectedHandler(PivotGui pg);
		/// <summary>
		/// This event is triggered when the user presses the handle.
		/// </summary>
		public event PivotSelectedHandler thisPivotSelected;

		public delegate void PivotMovedHandler(PivotGui pg, Point newp);
		/// <summary>
		/// This event is triggered while the user drags the handle; newp is the new centre in pane coordinates.
		/// </summary>
		public event PivotMovedHandler thisPivotMoved;

		public delegate void ReferencePivotMovedHandler(Point p);
		/// <summary>
		/// This event is triggered when the user has dragged the reference pivot; p is where it is now.
		/// </summary>
		public event ReferencePivotMovedHandler referencePivotMoved;
		#endregion

		#region field and property declaration
		private const int HANDLE_SIZE = 9;

		private Control pane;
		private BufferedPanel handle;
		private bool dragging;

		private bool selected;
		public bool Selected {
			get {
				return this.selected;
			}
			set {
				this.selected = value;
				this.handle.Invalidate();
			}
		}

		private bool reference;
		public bool Reference {
			get {
				return this.reference;
			}
			set {
				this.reference = value;
				this.handle.Invalidate();
			}
		}

		public Point Location {
			get {
				// The handle is HANDLE_SIZE pixels square, so its centre is 4 pixels in. Setting
				// Location to (100, 50) puts the corner at (96, 46), and reading it back gives
				// (100, 50).
				return new Point(this.handle.Left + this.handle.Width/2, this.handle.Top + this.handle.Height/2);
			}
			set {
				this.handle.Location = new Point(value.X - this.handle.Width/2, value.Y - this.handle.Height/2);
			}
		}

		public bool Visible {
			get {
				return this.handle.Visible;
			}
			set {
				this.handle.Visible = value;
			}
		}
		#endregion

		public PivotGui(Control pane, Point p) {
			this.pane = pane;
			this.handle = new BufferedPanel();
			this.handle.Size = new Size(HANDLE_SIZE, HANDLE_SIZE);
			this.handle.BackColor = Color.Transparent;
			this.handle.Cursor = Cursors.SizeAll;
			this.handle.Paint += new PaintEventHandler(this.handle_Paint);
			this.handle.MouseDown += new MouseEventHandler(this.handle_MouseDown);
			this.handle.MouseMove += new MouseEventHandler(this.handle_MouseMove);
			this.handle.MouseUp += new MouseEventHandler(this.handle_MouseUp);
			this.Location = p;
			this.pane.Controls.Add(this.handle);
			// Brought to the front so the handle is drawn over the pane's other children and
			// receives the mouse there.
			this.handle.BringToFront();
		}

		public void Dispose() {
			this.pane.Controls.Remove(this.handle);
			this.handle.Dispose();
		}

		#region Drawing operations
		private void handle_Paint(object sender, PaintEventArgs e) {
			Graphics g = e.Graphics;
			Rectangle r = new Rectangle(0, 0, this.handle.Width-1, this.handle.Height-1);
			g.FillRectangle(this.selected ? Brushes.Red : Brushes.Blue, r);
			if (this.reference) {
				// Stock pens cannot be changed, so the width is set on a clone.
				Pen refPen = (Pen)Pens.LimeGreen.Clone();
				refPen.Width = 2;
				g.DrawRectangle(refPen, 1, 1, this.handle.Width-3, this.handle.Height-3);
			}
		}
		#endregion

		#region pivot dragging operation
		private void handle_MouseDown(object sender, MouseEventArgs e) {
			// Only the left button starts a drag; releasing any button ends it.
			if (e.Button != MouseButtons.Left) {
				return;
			}
			this.dragging = true;
			if (thisPivotSelected != null) {
				thisPivotSelected(this);
			}
		}

		private void handle_MouseMove(object sender, MouseEventArgs e) {
			if (!this.dragging) {
				return;
			}
			// e is relative to the handle, and adding its corner gives pane coordinates. The
			// handle is not moved here: a thisPivotMoved subscriber has to set Location, or the
			// handle stays put.
			Point newp = new Point(this.handle.Left + e.X, this.handle.Top + e.Y);
			if (newp == this.Location) {
				return;
			}
			if (thisPivotMoved != null) {
				thisPivotMoved(this, newp);
			}
			if (this.reference && referencePivotMoved != null) {
				// Location is read after the move handlers have run, so this reports where the
				// handle ended up, not newp.
				referencePivotMoved(this.Location);
			}
		}

		private void handle_MouseUp(object sender, MouseEventArgs e) {
			this.dragging = false;
		}
		#endregion
	}
}
