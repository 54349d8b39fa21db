/*
 * Scrolls the sequence editor's column panels by hand with its own two scroll bars. The size of
 * the contents is measured from every other child control; the scroll bars' visibility, ranges and
 * values follow from it. ScrollView then shifts every other child by how much the bar values
 * differ from viewOffset. While UpdateScrollBars runs, the updatingScrollBars flag keeps bar value
 * changes from scrolling early. It scrolls once at the end instead, and each real scroll raises
 * ViewPanelScroll.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor {
    /// <summary>
    /// The scrolling view of the sequence editor: it holds the column panels side by side
    /// and moves them when its scroll bars are moved.
    /// </summary>
    public class SequenceEditPanel : Panel {
        #region -- components --

        private HScrollBar hScrollBar;
        private VScrollBar vScrollBar;

        #endregion

        #region -- events --

        private event EventHandler viewPanelScroll;

        public event EventHandler ViewPanelScroll {
            add { this.viewPanelScroll += value; }
            remove { this.viewPanelScroll -= value; }
        }

        #endregion

        #region -- private member variables --

        private Point viewOffset;
        private bool updatingScrollBars;
        private bool hVisible;
        private bool vVisible;

        #endregion

        #region -- constructor --

        public SequenceEditPanel() {
            hScrollBar = new HScrollBar();
            hScrollBar.Visible = false;
            hScrollBar.SmallChange = ColumnSelectionPanel.GetWidth();
            hScrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
            vScrollBar = new VScrollBar();
            vScrollBar.Visible = false;
            vScrollBar.SmallChange = ColumnSelectionPanel.GetTotalHeight(1) - ColumnSelectionPanel.GetTotalHeight(0);
            vScrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
            Controls.Add(hScrollBar);
            Controls.Add(vScrollBar);

            viewOffset = Point.Empty;
            // The empty handler keeps viewPanelScroll non-null, so ScrollView can raise it without
            // a null check.
            viewPanelScroll += new EventHandler(Fallback);
        }

        #endregion

        #region -- properties --

        /// <summary>
        /// How far the view is scrolled: the point of the contents shown at the top left.
        /// </summary>
        public Point ViewOffset {
            get { return viewOffset; }
            set {
                // Ranges are brought up to date first, so the requested offset is clamped against
                // the current contents; each changed value then scrolls through
                // scrollBar_ValueChanged.
                UpdateScrollBars();
                hScrollBar.Value = Math.Max(0, Math.Min(value.X, MaxValue(hScrollBar, hScrollBar.Maximum, hScrollBar.LargeChange)));
                vScrollBar.Value = Math.Max(0, Math.Min(value.Y, MaxValue(vScrollBar, vScrollBar.Maximum, vScrollBar.LargeChange)));
            }
        }

        /// <summary>
        /// The part of the panel that shows the contents (without the scroll bars).
        /// </summary>
        public override Rectangle DisplayRectangle {
            get {
                Size size = ClientSize;
                if (hVisible) {
                    size.Height -= hScrollBar.Height;
                }
                if (vVisible) {
                    size.Width -= vScrollBar.Width;
                }
                return new Rectangle(Point.Empty, size);
            }
        }

        #endregion

        #region -- private methods --

        /// <summary>
        /// Any layout pass, such as ColumnSelectionPanelPool's ResumeLayout(true) after adding or
        /// removing columns, re-measures the contents.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            UpdateScrollBars();
        }

        /// <summary>
        /// The highest value a user can reach is maximum - largeChange + 1: contents 800 and view
        /// 300 give maximum 799 and a top value of 500. A hidden bar allows only 0, so that axis
        /// snaps back to the origin.
        /// </summary>
        private int MaxValue(ScrollBar bar, int maximum, int largeChange) {
            bool visible = (bar == hScrollBar) ? hVisible : vVisible;
            return visible ? maximum - largeChange + 1 : 0;
        }

        private void UpdateScrollBars() {
            if (updatingScrollBars) {
                return;
            }
            updatingScrollBars = true;
            try {
                // the size of the contents, where they would be without scrolling
                Size contents = Size.Empty;
                foreach (Control control in Controls) {
                    if (control != hScrollBar && control != vScrollBar) {
                        // Adding viewOffset undoes the current scroll; adding GetOffsetX(0) leaves
                        // a margin after the rightmost control as wide as the one before the first
                        // column.
                        contents.Width = Math.Max(contents.Width, control.Right + viewOffset.X + ColumnSelectionPanel.GetOffsetX(0));
                        contents.Height = Math.Max(contents.Height, control.Bottom + viewOffset.Y);
                    }
                }

                Size view = ClientSize;
                hVisible = vVisible = false;
                // Showing one bar shrinks the space left for the other, hence two passes. For
                // example, with bars 17 thick, contents 490x310 and client 500x300: pass one shows
                // only the vertical bar, and pass two then shows the horizontal one too.
                for (int i = 0; i < 2; i ++) {
                    hVisible = contents.Width > view.Width - (vVisible ? vScrollBar.Width : 0);
                    vVisible = contents.Height > view.Height - (hVisible ? hScrollBar.Height : 0);
                }
                // The view is kept at least 1 pixel even when the panel is no bigger than a bar.
                view.Width = Math.Max(1, view.Width - (vVisible ? vScrollBar.Width : 0));
                view.Height = Math.Max(1, view.Height - (hVisible ? hScrollBar.Height : 0));

                // contents that have shrunk take the view back before the ranges change
                SetRange(hScrollBar, contents.Width, view.Width);
                SetRange(vScrollBar, contents.Height, view.Height);
                hScrollBar.Bounds = new Rectangle(0, ClientSize.Height - hScrollBar.Height, view.Width, hScrollBar.Height);
                vScrollBar.Bounds = new Rectangle(ClientSize.Width - vScrollBar.Width, 0, vScrollBar.Width, view.Height);
                hScrollBar.Visible = hVisible;
                vScrollBar.Visible = vVisible;
            } finally {
                updatingScrollBars = false;
            }
            // Values clamped while the flag was set did not scroll, so the children are moved now.
            ScrollView();
        }

        private void SetRange(ScrollBar bar, int contents, int view) {
            int maximum = Math.Max(0, contents - 1);
            // The value is clamped against the new range before Maximum shrinks, so it never lies
            // outside it.
            bar.Value = Math.Max(0, Math.Min(bar.Value, MaxValue(bar, maximum, view)));
            bar.Maximum = maximum;
            bar.LargeChange = view;
        }

        private void ScrollView() {
            Point offset = new Point(hScrollBar.Value, vScrollBar.Value);
            if (offset == viewOffset) {
                return;
            }
            SuspendLayout();
            foreach (Control control in Controls) {
                if (control != hScrollBar && control != vScrollBar) {
                    // Each child moves by the old offset minus the new: Left 20 at offset 0
                    // becomes -80 at offset 100.
                    control.Location = new Point(control.Left + viewOffset.X - offset.X, control.Top + viewOffset.Y - offset.Y);
                }
            }
            viewOffset = offset;
            ResumeLayout(false);
            viewPanelScroll(this, EventArgs.Empty);
        }

        private void scrollBar_ValueChanged(object sender, EventArgs e) {
            // During UpdateScrollBars the move is left to its closing ScrollView call.
            if (!updatingScrollBars) {
                ScrollView();
            }
        }

        private void Fallback(object sender, EventArgs e) {
        }

        #endregion
    }
}
