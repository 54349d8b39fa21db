using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor {
    /// <summary>
    /// The channel names down the left of the sequence editor, one beside each row
    /// of the column panels.
    /// </summary>
    public class ChannelEditPanel : Panel {
        #region -- private member variables --

        private ArrayList labels;
        private int verticalOffset;

        #endregion

        #region -- constructor --

        public ChannelEditPanel() {
            labels = new ArrayList();
            verticalOffset = 0;
        }

        #endregion

        #region -- public methods --

        /// <summary>
        /// Labels leave Controls before being disposed, and the list is emptied so that PlaceLabel
        /// never reaches a disposed label.
        /// </summary>
        public void Clear() {
            foreach (Label label in labels) {
                Controls.Remove(label);
                label.Dispose();
            }
            labels.Clear();
        }

        public void Add(string name) {
            Label label = new Label();
            label.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            label.Text = name;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labels.Add(label);
            // The label is placed before it is added, so it first appears at its row and not at
            // the panel origin.
            PlaceLabel(labels.Count - 1);
            Controls.Add(label);
        }

        /// <summary>
        /// Follows the vertical scroll of the sequence view.
        /// </summary>
        public void SetVerticalOffset(int y) {
            verticalOffset = y;
            // Every label moves, since each top is taken relative to the same offset.
            for (int i = 0, iEnd = labels.Count; i < iEnd; i ++) {
                PlaceLabel(i);
            }
        }

        #endregion

        #region -- private methods --

        private void PlaceLabel(int row) {
            // the rows of a column panel start at GetTotalHeight(0) and are as far apart as a row adds to it
            int top = ColumnSelectionPanel.GetTotalHeight(row);
            // Row 2 gives top 100 + 50*2 = 200 and height 50. The label stands at y 200 -
            // verticalOffset and is 40 high, leaving 10 px between rows. It sits 8 px in from each
            // side, and its width is clamped at zero.
            int height = ColumnSelectionPanel.GetTotalHeight(row + 1) - top;
            ((Label)labels[row]).Bounds = new Rectangle(8, top - verticalOffset, Math.Max(0, ClientSize.Width - 16), height - 10);
        }

        #endregion
    }
}
