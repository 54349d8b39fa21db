// Stands in for EasyEXPERT's ALWG data service (Agilent.B1500.Test.Methods.ServiceInterface),
// which can't be had here: the ALWG data of "Define ALWG Waveform", kept in memory.
using System;

namespace Agilent.B1500.Test.Methods.ServiceInterface
{
	/// <summary>
	/// The ALWG data: the patterns and, per channel, the sequence of patterns.
	/// </summary>
	public interface IAlwgData
	{
		IAlwgPatternList PatternList { get; }
		IAlwgPatternSequenceList PatternSequenceList { get; }
	}

	public class AlwgData : IAlwgData
	{
		private AlwgPatternSequenceList patternSequenceList;
		private AlwgPatternList patternList;

		/// <summary>
		/// One sequence row per channel; no patterns, no columns.
		/// </summary>
		public AlwgData(params string[] channels)
		{
			this.patternSequenceList = new AlwgPatternSequenceList(channels);
			this.patternList = new AlwgPatternList(this.patternSequenceList);
		}

		public IAlwgPatternList PatternList
		{
			get { return this.patternList; }
		}

		public IAlwgPatternSequenceList PatternSequenceList
		{
			get { return this.patternSequenceList; }
		}
	}
}
