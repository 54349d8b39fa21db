using System;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// A hold on one pattern (PatternEditUI keeps its copied and cut patterns in these).
	/// Disposing lets go of the pattern; the pattern itself stays as it is.
	/// </summary>
	public class IAlwgPatternProxy : IDisposable
	{
		private IAlwgPattern pattern;

		public IAlwgPatternProxy(IAlwgPattern pattern)
		{
			this.pattern = pattern;
		}

		/// <summary>
		/// Returns null once Dispose has run, so read it before disposing the holder.
		/// </summary>
		public IAlwgPattern Proxy
		{
			get {return this.pattern;}
		}

		public void Dispose()
		{
			this.pattern = null;
		}
	}
}
