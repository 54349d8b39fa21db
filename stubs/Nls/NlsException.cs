// Stands in for EasyEXPERT's framework (Agilent.B1500.Nls), which can't be had:
// the exception type of its data model and fields, whose message is shown to the user.
using System;

namespace Agilent.B1500.Nls
{
	public class NlsException : Exception
	{
		public NlsException(string message) : base(message)
		{
		}
	}
}
