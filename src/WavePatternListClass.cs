using System;
using System.Collections;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The patterns of one WavePatternEditorForm and their undo/redo.
	/// Each pattern announces an edit before it happens (wavePatternChanged) with a memento
	/// of its state; that memento goes on the undo stack and the redo stack empties.
	/// </summary>
	public class WavePatternListClass
	{
		#region Event declaration

		public delegate void WavePatternUndoEnableHandler();
		public event WavePatternUndoEnableHandler undoEnable;

		public delegate void WavePatternUndoDisableHandler();
		public event WavePatternUndoDisableHandler undoDisable;

		public delegate void WavePatternRedoEnableHandler();
		public event WavePatternRedoEnableHandler redoEnable;

		public delegate void WavePatternRedoDisableHandler();
		public event WavePatternRedoDisableHandler redoDisable;

		#endregion

		#region DataMember

		private ArrayList wavePatterns;
		private Stack undoStack;
		private Stack redoStack;

		/// <summary>
		/// True while a memento is being restored: the edits it makes are not recorded.
		/// </summary>
		private bool restoring;

		#endregion

		#region Public constructors

		public WavePatternListClass()
		{
			this.wavePatterns = new ArrayList();
			this.undoStack = new Stack();
			this.redoStack = new Stack();
			this.restoring = false;
		}

		#endregion

		#region Public operations

		public void addWavePattern(WavePatternClass wp)
		{
			this.wavePatterns.Add(wp);
			// All patterns share one pair of stacks. Each memento carries its own pattern, so undo
			// restores whichever pattern was edited last.
			wp.wavePatternChanged += new WavePatternClass.WavePatternChangedHandler(this.wavePatternChanged);
		}

		/// <summary>
		/// Restores the newest undo memento; the state it replaces goes on the redo stack.
		/// </summary>
		public void undo()
		{
			// An empty stack is a no-op, with no notification.
			if (this.undoStack.Count == 0)
			{
				return;
			}
			WavePatternMemento wpm = (WavePatternMemento)this.undoStack.Pop();
			// The redo memento is taken from the pattern's current state, before restore
			// overwrites it. redo mirrors this, so alternating undo and redo moves one state back
			// and forth between the two stacks.
			this.redoStack.Push(new WavePatternMemento(wpm.WavePattern));
			this.restore(wpm);
		}

		/// <summary>
		/// Restores the newest redo memento; the state it replaces goes back on the undo stack.
		/// </summary>
		public void redo()
		{
			if (this.redoStack.Count == 0)
			{
				return;
			}
			WavePatternMemento wpm = (WavePatternMemento)this.redoStack.Pop();
			this.undoStack.Push(new WavePatternMemento(wpm.WavePattern));
			this.restore(wpm);
		}

		public void clearUndoRedo()
		{
			this.undoStack.Clear();
			this.redoStack.Clear();
			this.notifyUndoRedo();
		}

		#endregion

		#region Private operations

		private void restore(IMemento memento)
		{
			// memento.restore() edits the pattern through clear and add, which reach
			// wavePatternChanged. The flag makes those edits skip the undo stack; otherwise every
			// undo would be pushed as a new edit and would empty the redo stack.
			this.restoring = true;
			try
			{
				memento.restore();
			}
			finally
			{
				// Reset in finally so that a failed restore does not leave every later edit
				// unrecorded.
				this.restoring = false;
			}
			this.notifyUndoRedo();
		}

		private void wavePatternChanged(WavePatternMemento wpm)
		{
			if (this.restoring)
			{
				return;
			}
			this.undoStack.Push(wpm);
			// A new edit invalidates everything that was undone, so redo is emptied.
			this.redoStack.Clear();
			this.notifyUndoRedo();
		}

		/// <summary>
		/// Tells the listeners whether there is something to undo and something to redo.
		/// </summary>
		private void notifyUndoRedo()
		{
			// One event of each pair fires on every call, even when the state has not changed
			// since the last one.
			if (this.undoStack.Count > 0)
			{
				if (this.undoEnable != null)
					this.undoEnable();
			}
			else
			{
				if (this.undoDisable != null)
					this.undoDisable();
			}
			if (this.redoStack.Count > 0)
			{
				if (this.redoEnable != null)
					this.redoEnable();
			}
			else
			{
				if (this.redoDisable != null)
					this.redoDisable();
			}
		}

		#endregion
	}
}
