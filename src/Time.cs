/*
 * Wraps a time in DoubleConverter, passing the fixed 1.0E-8 resolution constant to its
 * constructor, and adds arithmetic with other Time values and with doubles.
 */
using System;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class Time : DoubleConverter
	{
		private const double ALWG_TIME_RESOLUTION = 1.0E-8;

		public static Time TIME_RESOLUTION
		{
			get{ return new Time( ALWG_TIME_RESOLUTION ); }
		}

		public Time(double time ): base( time, ALWG_TIME_RESOLUTION )
		{
			this.value = time;
		}

		public Time Clone()
		{
			return new Time(this.value);
		}

		/// <summary>
		/// The getter returns the base class's Round() result, while the setter stores value
		/// unchanged.
		/// </summary>
		public double T
		{
			get{ return this.Round();}
			set{ this.value = value; }
		}
        
		/// <summary>
		/// Abs and Clone read the raw value, not T, so they skip Round.
		/// </summary>
		public static Time Abs( Time a )
		{
			return new Time(Math.Abs( a.value ));
		}

		/// <summary>
		/// Every operator combines T values, each passed through Round, and wraps the double result
		/// in a new Time; an op1.T of 3.0E-6 plus 1.0E-6 gives a Time built from 4.0E-6.
		/// </summary>
		public static Time operator+(Time op1, Time op2)
		{
			return new Time( op1.T + op2.T );
		}

		public static Time operator-(Time op1, Time op2)
		{
			return new Time( op1.T - op2.T );
		}

		public static Time operator*(Time op1, Time op2)
		{
			return new Time( op1.T * op2.T );
		}

		public static Time operator/(Time op1, Time op2)
		{
			return new Time( op1.T / op2.T );
		}

		public static Time operator+(Time op1, double op2)
		{
			return new Time( op1.T + op2 );
		}

		public static Time operator-(Time op1, double op2)
		{
			return new Time( op1.T - op2 );
		}

		public static Time operator*(Time op1, double op2)
		{
			return new Time( op1.T * op2 );
		}

		public static Time operator/(Time op1, double op2)
		{
			return new Time( op1.T / op2 );
		}

		public static Time operator+(double op1, Time op2)
		{
			return new Time( op1 + op2.T );
		}

		public static Time operator-(double op1, Time op2)
		{
			return new Time( op1 - op2.T );
		}

		public static Time operator*(double op1, Time op2)
		{
			return new Time( op1 * op2.T );
		}

		public static Time operator/(double op1, Time op2)
		{
			return new Time( op1 / op2.T );
		}
	}
}
