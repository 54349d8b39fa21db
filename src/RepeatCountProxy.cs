/*
 * Presents one repeat count for a set of positions in a pattern repetition list, through a
 * NumericProxy that is created on first use. A write clamps the value to the range
 * MinLoopCount..MaxLoopCount and stores it at each index in indices. A read returns the shared
 * count, or 1 when indices is empty or the counts differ. Changing Indices or writing a value
 * signals the proxy so that bound fields can refresh.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.GuiModels;
using Agilent.B1500.GuiModels.Composition;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class RepeatCountProxy : ParamProxy
	{
		private const int MinLoopCount = 1;
		private const int MaxLoopCount = 1048576;

		private IAlwgPatternRepetitionList repetitionList;
		private int[] indices;

		private INumericProxy countProxy;

		public RepeatCountProxy(IAlwgPatternRepetitionList repetitionList, int[] indices) : base(repetitionList)
		{
			if (repetitionList == null || indices == null)
			{
				throw new ArgumentNullException();
			}

			this.repetitionList = repetitionList;
			this.indices = indices;

			countProxy = null;
		}
		/// <summary>
		/// With no indices, a write changes nothing and a read returns 1.
		/// </summary>
		public RepeatCountProxy(IAlwgPatternRepetitionList repetitionList) : this(repetitionList, new int[0])
		{ }

		public int[] Indices
		{
			get {return indices;}
			set
			{
				indices = value;
				// Signals a value change so that bound fields re-read the count for the new set of
				// indices.
				if(this.CountProxy is INumericProxyManip)
				{
					((this.CountProxy as INumericProxyManip)).AssertValueChange();
				}
			}
		}

		public INumericProxy CountProxy
		{
            get
            {
                if (countProxy != null)
                {
                   return countProxy;
                }
                // Created once on first access and then cached, so every caller shares the same
                // proxy and its change notifications.
                return countProxy = new NumericProxy(new NumericProxy.SetValueMethod(SetCountValue),
                                                                                                 new NumericProxy.GetValueMethod(GetCountValue),
                                                                                                 null,
                                                                                                 null,
                                                                                                 null,
                                                                                                 null);
            }
		}

		private void SetCountValue(IQualifiedDouble value)
		{
			// The cast truncates toward zero, so 2.9 becomes 2, and -0.5 becomes 0, which the
			// check below raises to 1.
			int count = (int)value.Value;

			if (count < MinLoopCount)
			{
				count = MinLoopCount;
			}
				
		    else if (count > MaxLoopCount)
			{
				count = MaxLoopCount;
			}

			foreach (int index in indices)
			{
				repetitionList[index] = count;
			}

			// Uses the field, so nothing is signalled if CountProxy was never read.
			if(this.countProxy is INumericProxyManip)
			{
				((this.countProxy as INumericProxyManip)).AssertValueChange();
			}
		}

		private IQualifiedDouble GetCountValue()
		{
			// For example, counts 3, 3, 3 at the indices give 3, while counts 3 and 5 give 1.
			int count = (indices.Length > 0) ? repetitionList[indices[0]] : 1;

			foreach (int index in indices)
			{
				if (repetitionList[index] != count)
				{
					count = 1;
					break;
				}
			}

			return new QualifiedDouble(count);
		}
	}
}
