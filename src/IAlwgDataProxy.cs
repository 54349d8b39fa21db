using System;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The editor's hold on the ALWG data, with the one proxy of its pattern list.
	/// </summary>
	public class IAlwgDataProxy
	{
		private IAlwgData data;
		private IAlwgPatternListProxy patternList;

		public IAlwgDataProxy(IAlwgData data)
		{
			this.data = data;
			// One pattern list proxy is made per data object, so every cell that subscribes to its
			// events shares it.
			this.patternList = new IAlwgPatternListProxy(data.PatternList);
		}

		public IAlwgData Proxy
		{
			get {return this.data;}
		}

		public IAlwgPatternListProxy PatternList
		{
			get {return this.patternList;}
		}
	}
}
