// Stands in for EasyEXPERT's framework (Agilent.B1500.DataModels), which can't be had:
// the value a numeric proxy carries and the descriptor a channel is read through.
namespace Agilent.B1500.DataModels
{
	public interface IQualifiedDouble
	{
		double Value { get; }
	}

	public class QualifiedDouble : IQualifiedDouble
	{
		private double value;

		public QualifiedDouble(double value)
		{
			this.value = value;
		}

		public double Value
		{
			get { return this.value; }
		}
	}

	public interface IDescriptor
	{
		string Name { get; }
	}
}
