/*
 * Keeps a pattern sequence list and a SequenceEditUI in step. The UI raises insert, delete,
 * move-left and move-right events. The handlers edit sequenceList at the positions in
 * ClickedColumns. After an insert or delete, the handler pushes the new length back to the UI. The
 * list is taken from data and registered with AddAutoRef. Synchronize(data) replaces both and then
 * re-initializes the UI from data. Inserts stop once the list reaches MAX_COLUMNS.
 */
using System;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.GuiModels;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class SequenceEditController : MultiAutoRefHolder, IItemizing, IMessaging
	{
		public const int MAX_COLUMNS = 512;

		IAlwgDataProxy data;
		IAlwgPatternSequenceList sequenceList;
		SequenceEditUI sequenceEditUI;
		IItemizer itemizer;
		IMessenger messenger;

		NumericKeyPad keypad;

		public SequenceEditController(IAlwgDataProxy data, SequenceEditUI sequenceEditUI, PatternEditUI patternEditUI)
		{
			if (data == null || sequenceEditUI == null || patternEditUI == null)
			{
				throw new ArgumentNullException();
			}

			this.data = data;
			this.sequenceList = data.Proxy.PatternSequenceList;

			AddAutoRef(sequenceList);

			this.sequenceEditUI = sequenceEditUI;
			// Gives the sequence view the pattern view, so the two UIs are linked before
			// Initialize runs.
			this.sequenceEditUI.Pattern = patternEditUI;

			this.sequenceEditUI.ColumnInserted += new EventHandler(sequenceEditUI_ColumnInserted);
			this.sequenceEditUI.ColumnDeleted += new EventHandler(sequenceEditUI_ColumnDeleted);
			this.sequenceEditUI.ColumnMovedToLeft += new EventHandler(sequenceEditUI_ColumnMovedToLeft);
			this.sequenceEditUI.ColumnMovedToRight += new EventHandler(sequenceEditUI_ColumnMovedToRight);

			this.itemizer = new ItemizerBase();
			this.messenger = new MessageDialog();
			// Runs after the handlers are attached and sequenceList is set, so the UI starts from
			// the current data.
			Synchronize();
		}

		public void Synchronize(IAlwgDataProxy data)
		{
			if (data == null)
			{
				throw new ArgumentNullException();
			}

			this.data = data;
			this.sequenceList = data.Proxy.PatternSequenceList;
			AddAutoRef(sequenceList);
			Synchronize();
		}

		public void Synchronize()
		{
			this.sequenceEditUI.Initialize(data);
		}

		public void SetItemizer(IItemizer argItemizer)
		{
			itemizer = argItemizer;
		}

		public void SetMessenger(IMessenger argMessenger)
		{
			messenger = argMessenger;
			sequenceEditUI.SetMessenger(messenger);
		}

		public void SetKeypad(NumericKeyPad keypad)
		{
			this.keypad = keypad;
		}

		private void sequenceEditUI_ColumnInserted(object sender, EventArgs e)
		{
			if (sequenceEditUI.ClickedColumns.Count > 0)
			{
				// Walks the clicked columns from last to first. When the entries ascend, an insert
				// then never shifts the index of an entry still to be handled.
				for (int columnIndex = sequenceEditUI.ClickedColumns.Count - 1; columnIndex >= 0; columnIndex--)
				{
					// Once the list reaches MAX_COLUMNS, the remaining clicked columns get no new
					// column.
					if (sequenceList.SequenceLength >= MAX_COLUMNS)
					{
						break;
					}

					// The new column is appended at index SequenceLength - 1 and then moved to
					// toIndex. For example, with length 5 and column 2 clicked, the new column at
					// index 5 moves to index 3, just right of column 2.
					int toIndex = (int)sequenceEditUI.ClickedColumns[columnIndex] + 1;
					sequenceList.AddColumn(1);
					sequenceList.MoveColumnTo(sequenceList.SequenceLength - 1, toIndex);
				}
				
				for (int columnIndex = sequenceEditUI.ClickedColumns.Count - 1; columnIndex >= 0; columnIndex--)
				{
					// Shifts each clicked entry by its position, to allow for the columns inserted
					// before it. For example, clicked columns 1 and 4 become 1 and 5, which still
					// point at the original columns.
					sequenceEditUI.ClickedColumns[columnIndex] = (int)sequenceEditUI.ClickedColumns[columnIndex] + columnIndex;
				}
			}
			else 
			{
				// With nothing clicked, one column is appended at the end, within the limit.
				if (sequenceList.SequenceLength < MAX_COLUMNS)
				{
					sequenceList.AddColumn(1);
				}
			}

			sequenceEditUI.NumberOfColumns = sequenceList.SequenceLength;
		}

		private void sequenceEditUI_ColumnDeleted(object sender, EventArgs e)
		{
			if (sequenceEditUI.ClickedColumns.Count > 0)
			{
				// Removing from the last entry backwards keeps earlier indices valid when the
				// entries ascend. For example, clicked columns 1 and 3 remove column 3 first, then
				// column 1.
				for (int columnIndex = sequenceEditUI.ClickedColumns.Count - 1; columnIndex >= 0; columnIndex--)
				{
					int removeIndex = (int)sequenceEditUI.ClickedColumns[columnIndex];
					sequenceList.RemoveColumnAt(removeIndex);
				}
			}

			sequenceEditUI.NumberOfColumns = sequenceList.SequenceLength;
		}

		private void sequenceEditUI_ColumnMovedToLeft(object sender, EventArgs e)
		{
			for (int columnIndex = 0; columnIndex < sequenceEditUI.ClickedColumns.Count; columnIndex++)
			{
				int fromIndex = (int)sequenceEditUI.ClickedColumns[columnIndex];
				// A column moves left only if it is not the first and its left neighbour is not
				// also clicked. Walking in ascending order, clicked 2 and 3 become 1 and 2, while
				// clicked 0 and 1 stay where they are.
				if (fromIndex > 0 && !sequenceEditUI.ClickedColumns.Contains(fromIndex-1))
				{
					sequenceList.MoveColumnTo(fromIndex, fromIndex - 1);
					sequenceEditUI.ClickedColumns[columnIndex] = fromIndex - 1;
				}
			}	
		}

		private void sequenceEditUI_ColumnMovedToRight(object sender, EventArgs e)
		{
			// Walks from last to first, mirroring the left move, so a block of adjacent clicked
			// columns shifts right together.
			for (int columnIndex = sequenceEditUI.ClickedColumns.Count - 1; columnIndex >= 0; columnIndex--)
			{
				int fromIndex = (int)sequenceEditUI.ClickedColumns[columnIndex];
				// The last column cannot move right, and a column stays put if its right neighbour
				// is also clicked.
				if (fromIndex < sequenceList.SequenceLength - 1 && !sequenceEditUI.ClickedColumns.Contains(fromIndex+1))
				{
					sequenceList.MoveColumnTo(fromIndex, fromIndex + 1);
					sequenceEditUI.ClickedColumns[columnIndex] = fromIndex + 1;
				}
			}	
		}
	}
}
