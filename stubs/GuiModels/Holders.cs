// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels), which can't be had:
// what SequenceEditController derives from, implements and stores; the editor calls no more of them.
using System.Collections;

namespace Agilent.B1500.GuiModels
{
	/// <summary>Keeps the objects it is given alive as long as itself.</summary>
	public class MultiAutoRefHolder
	{
		private ArrayList autoRefs = new ArrayList();

		public void AddAutoRef(object target)
		{
			this.autoRefs.Add(target);
		}
	}

	public interface IItemizer
	{
	}

	public class ItemizerBase : IItemizer
	{
	}

	public interface IItemizing
	{
		void SetItemizer(IItemizer itemizer);
	}

	public class NumericKeyPad
	{
	}
}
