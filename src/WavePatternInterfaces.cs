/*
 * Declares three small interfaces: a restorable memento, commands to delete or rename a wave
 * pattern by index, and commands to add, insert, delete or move pivots.
 */
using System.Windows.Forms;
using Agilent.B1500.GuiModels;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public interface IMemento
	{
		void restore();
	}

	public interface WavePatternManagementCommand
	{
		void deleteWavePattern(int index);
		void renameWavePattern(int index, string name);
	}

	public interface IWavePatternEditCommand
	{
		bool addPivot(Pivot p);
		Pivot insertPivot(Pivot p);
		void deletePivot(int index);
		Pivot movePivot(int index, Pivot p);
	}
}
