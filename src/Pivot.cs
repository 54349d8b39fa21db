/*
 * Holds one waveform breakpoint (a voltage level, a time and an enabled flag) and supports
 * comparing pivots field by field and copying them.
 */
namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class Pivot
	{
		private Voltage level;
		private Time time;
		private bool enabled;
		public Pivot(Voltage l,Time t,bool e)
		{
			level=l;
			time=t;
			enabled=e;

		}
		public Voltage Level
		{
			get{return level;}
			set{level=value;}
		}
		public Time Time
		{
			get{return time;}
			set{time=value;}
		}
		public bool Enabled
		{
			get{return enabled;}
			set{enabled=value;}
		}

		public bool Equals(Pivot p)
		{
			// Throws if p is null, because p is dereferenced before any comparison.
			if(p.Level==this.Level && p.Time==this.Time && p.Enabled==this.Enabled)
				return true;
			 return false;
			
		}
		public Pivot Clone()
		{
			// Builds new Voltage and Time objects from their L and T values, so the copy shares
			// neither object with this pivot.
			return new Pivot(new Voltage(level.L), new Time(time.T), enabled);
		}
	}
}
