/*
 * Holds a mutable index, an IsRefWavePattern flag and a Pivot, each set by the constructor and
 * exposed through a read-write property with no checks.
 */
using System;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class RefPoint
	{
		private bool isRefWavePattern;
		private int index;
		private Pivot p;

		public RefPoint(int index, bool isRef, Pivot p )
		{
			this.index = index;
			this.isRefWavePattern = isRef;
			this.p = p;
		}

		public bool IsRefWavePattern
		{
			get{ return isRefWavePattern; }
			set{ isRefWavePattern = value; }
		}

		public int Index
		{
			get{ return index; }
			set{ index = value; }
		}

		public Pivot P
		{
			get{ return p; }
			set{ p = value; }
		}
	}
}
