using System;
using System.Drawing;
using System.Collections;

using Agilent.B1500.GuiModels;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// Keeps one ColumnSelectionPanel per sequence column inside the SequenceEditPanel of the sequence editor.
	/// </summary>
	/// <seealso cref="ColumnSelectionPanel"/>
	/// <seealso cref="SequenceEditPanel"/>
	public class ColumnSelectionPanelPool{
		private SequenceEditUI parentUI;
		private ArrayList panels;
		/// <summary>
		/// The row count is kept here so that columns added later get the same number of rows.
		/// </summary>
		private int rowsCount;
		/// <summary>
		/// The messenger is remembered so that columns added later get it too; it stays null until
		/// SetMessenger is called.
		/// </summary>
		private IMessenger messenger;

		public ColumnSelectionPanelPool(SequenceEditUI parentUI){
			this.parentUI	= parentUI;
			this.panels		= new ArrayList();
			this.rowsCount	= 0;
			this.messenger	= null;
		}
		/// <summary>
		/// The number of columns: panels are added at the end or removed from it.
		/// </summary>
		public int ColumnsCount{
			get{
				return panels.Count;
			}
			set{
				SequenceEditPanel view = parentUI.SequencesPanel;
				// Layout is suspended while panels are added or removed and is performed once at
				// the end.
				view.SuspendLayout();
				while(value > panels.Count){PushColumn(view);}
				while(value < panels.Count){PopColumn(view);}
				view.ResumeLayout(true);
			}
		}
		/// <summary>
		/// The number of rows (channels) of every column.
		/// </summary>
		public int RowsCount{
			get{
				return rowsCount;
			}
			set{
				rowsCount = value;
				SequenceEditPanel view = parentUI.SequencesPanel;
				view.SuspendLayout();
				foreach(ColumnSelectionPanel panel in panels){panel.RowsCount = value;}
				view.ResumeLayout(true);
			}
		}
		public bool CanAddColumn{get{return panels.Count < SequenceEditController.MAX_COLUMNS;}}

		private void PushColumn(SequenceEditPanel view){
			int column = panels.Count;
			ColumnSelectionPanel panel = new ColumnSelectionPanel(parentUI);
			// The view offset is subtracted so that a column added while scrolled sits beside the
			// others. Column 2 with offset X 100 gives x = 10 + 380 - 100 = 290.
			panel.Location = new Point(ColumnSelectionPanel.GetOffsetX(column) - view.ViewOffset.X, -view.ViewOffset.Y);
			// Column is set before RowsCount, since new rows take their pattern from this column.
			panel.Column = column;
			panel.RowsCount = rowsCount;
			if(messenger != null){panel.SetMessenger(messenger);}
			panel.UpdateStatus();
			panels.Add(panel);
			view.Controls.Add(panel);
		}
		private void PopColumn(SequenceEditPanel view){
			ColumnSelectionPanel panel = (ColumnSelectionPanel)panels[panels.Count - 1];
			panels.RemoveAt(panels.Count - 1);
			view.Controls.Remove(panel);
			panel.Dispose();
		}
		/// <summary>
		/// Brings every panel back in line with the data after columns were inserted, deleted or moved,
		/// and scrolls the focused column into view.
		/// </summary>
		public void Refresh(int focusColumn){
			foreach(ColumnSelectionPanel panel in panels){
				panel.RefreshStatus();
				panel.UpdateStatus();
			}
			// A focus column out of range leaves the scroll position as it is.
			if((focusColumn >= 0) && (focusColumn < panels.Count)){
				SequenceEditPanel view = parentUI.SequencesPanel;
				int x = view.ViewOffset.X;
				// For focus column 3, a 500 px display and offset 0: right = 770 > 500, so x =
				// 270, and left = 570 is not below 270. If both edges cannot fit, the left check
				// runs last and wins.
				int left = ColumnSelectionPanel.GetOffsetX(focusColumn) - ColumnSelectionPanel.GetOffsetX(0);
				int right = ColumnSelectionPanel.GetOffsetX(focusColumn + 1);
				if(right > x + view.DisplayRectangle.Width){x = right - view.DisplayRectangle.Width;}
				if(left < x){x = left;}
				view.ViewOffset = new Point(x, view.ViewOffset.Y);
			}
		}
		public void UpdateStatus(){
			foreach(ColumnSelectionPanel panel in panels){panel.UpdateStatus();}
		}
		public void UpdateView(){
			foreach(ColumnSelectionPanel panel in panels){panel.UpdateView();}
		}
		/// <summary>
		/// The search goes by assigned column, not by position, and returns null if no panel has
		/// it.
		/// </summary>
		public ColumnSelectionPanel FindColumn(int column){
			foreach(ColumnSelectionPanel panel in panels){
				if(panel.Column == column){return panel;}
			}
			return null;
		}
		public void SetMessenger(IMessenger messenger){
			this.messenger = messenger;
			foreach(ColumnSelectionPanel panel in panels){panel.SetMessenger(messenger);}
		}
	}
}
