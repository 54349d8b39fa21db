// Stands in for EasyEXPERT's ALWG data service (Agilent.B1500.Test.Methods.ServiceInterface),
// which can't be had here: a pattern and its shape (the pivots), kept in memory.
using System;
using System.Collections;

namespace Agilent.B1500.Test.Methods.ServiceInterface
{
	public interface IAlwgPattern
	{
		string Name { get; set; }
		IAlwgPatternShape Shape { get; }
	}

	/// <summary>
	/// One pivot of a shape.
	/// </summary>
	public interface IAlwgTimeAndVoltagePivot
	{
		double Time { get; }
		double Voltage { get; }
		bool PulseSwitch { get; }
	}

	public interface IAlwgPatternShape
	{
		int Count { get; }
		IAlwgTimeAndVoltagePivot this[int index] { get; }
		void Add(double time, double voltage, bool pulseSwitch);
		double GetMaxTime();
		double GetMaxVoltage();
	}

	public interface IAlwgTimeAndVoltagePivotList
	{
		int Count { get; }
		IAlwgTimeAndVoltagePivot this[int index] { get; }
		void Add(double time, double voltage, bool pulseSwitch);
		void Clear();
	}

	public class AlwgPattern : IAlwgPattern, ICloneable
	{
		private string name;
		private AlwgPatternShape shape;

		public AlwgPattern(string name)
		{
			this.name = name;
			this.shape = new AlwgPatternShape();
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public IAlwgPatternShape Shape
		{
			get { return this.shape; }
		}

		/// <summary>
		/// A pattern of the same name and a copy of the shape.
		/// </summary>
		public object Clone()
		{
			AlwgPattern copy = new AlwgPattern(this.name);
			for (int i = 0; i < this.shape.Count; i++)
			{
				copy.shape.Add(this.shape[i].Time, this.shape[i].Voltage, this.shape[i].PulseSwitch);
			}
			return copy;
		}
	}

	public class AlwgPatternShape : IAlwgPatternShape, IAlwgTimeAndVoltagePivotList
	{
		private ArrayList pivots;

		public AlwgPatternShape()
		{
			this.pivots = new ArrayList();
		}

		public int Count
		{
			get { return this.pivots.Count; }
		}

		public IAlwgTimeAndVoltagePivot this[int index]
		{
			get { return (IAlwgTimeAndVoltagePivot)this.pivots[index]; }
		}

		public void Add(double time, double voltage, bool pulseSwitch)
		{
			this.pivots.Add(new AlwgTimeAndVoltagePivot(time, voltage, pulseSwitch));
		}

		public void Clear()
		{
			this.pivots.Clear();
		}

		/// <summary>
		/// The largest time (0 without pivots).
		/// </summary>
		public double GetMaxTime()
		{
			double max = 0.0;
			foreach (IAlwgTimeAndVoltagePivot pivot in this.pivots)
			{
				max = Math.Max(max, pivot.Time);
			}
			return max;
		}

		/// <summary>
		/// The largest absolute voltage (0 without pivots).
		/// </summary>
		public double GetMaxVoltage()
		{
			double max = 0.0;
			foreach (IAlwgTimeAndVoltagePivot pivot in this.pivots)
			{
				max = Math.Max(max, Math.Abs(pivot.Voltage));
			}
			return max;
		}
	}

	public class AlwgTimeAndVoltagePivot : IAlwgTimeAndVoltagePivot
	{
		private double time;
		private double voltage;
		private bool pulseSwitch;

		public AlwgTimeAndVoltagePivot(double time, double voltage, bool pulseSwitch)
		{
			this.time = time;
			this.voltage = voltage;
			this.pulseSwitch = pulseSwitch;
		}

		public double Time
		{
			get { return this.time; }
		}

		public double Voltage
		{
			get { return this.voltage; }
		}

		public bool PulseSwitch
		{
			get { return this.pulseSwitch; }
		}
	}
}
