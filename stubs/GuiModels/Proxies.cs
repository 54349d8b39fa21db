// Stands in for EasyEXPERT's framework (Agilent.B1500.GuiModels.Composition), which can't be had:
// the proxies through which a field reads and writes a value of the data model.
using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.GuiModels.Composition
{
	/// <summary>Base of the proxies built on one edited object (nothing here reads it back).</summary>
	public class ParamProxy
	{
		public ParamProxy(object target)
		{
		}
	}

	public interface INumericProxy
	{
		IQualifiedDouble GetValue();
		void SetValue(IQualifiedDouble value);
	}

	public interface INumericProxyManip
	{
		/// <summary>Tells the fields bound to the proxy to show its value again.</summary>
		void AssertValueChange();
	}

	public class NumericProxy : INumericProxy, INumericProxyManip
	{
		public delegate void SetValueMethod(IQualifiedDouble value);
		public delegate IQualifiedDouble GetValueMethod();

		private SetValueMethod setValue;
		private GetValueMethod getValue;

		/// <summary>Raised by AssertValueChange.</summary>
		public event EventHandler ValueChanged;

		// The last four stand for EasyEXPERT's further callbacks, which every caller passes null.
		public NumericProxy(SetValueMethod setValue, GetValueMethod getValue, object arg3, object arg4, object arg5, object arg6)
		{
			this.setValue = setValue;
			this.getValue = getValue;
		}

		public IQualifiedDouble GetValue()
		{
			return this.getValue();
		}

		public void SetValue(IQualifiedDouble value)
		{
			this.setValue(value);
		}

		public void AssertValueChange()
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, EventArgs.Empty);
			}
		}
	}

	public class StringProxy
	{
		public delegate void SetValueMethod(string value);
		public delegate string GetValueMethod();

		private SetValueMethod setValue;
		private GetValueMethod getValue;

		// The last three stand for EasyEXPERT's further callbacks, which every caller passes null.
		public StringProxy(SetValueMethod setValue, GetValueMethod getValue, object arg3, object arg4, object arg5)
		{
			this.setValue = setValue;
			this.getValue = getValue;
		}

		public string GetValue()
		{
			return this.getValue();
		}

		public void SetValue(string value)
		{
			this.setValue(value);
		}
	}
}
