// Stands in for EasyEXPERT's ALWG data service (Agilent.B1500.Test.Methods.ServiceInterface),
// which can't be had here: the list of patterns, kept in memory.
using System;
using System.Collections;

namespace Agilent.B1500.Test.Methods.ServiceInterface
{
	/// <summary>
	/// The patterns of the ALWG data. Names compare without regard to case.
	/// </summary>
	public interface IAlwgPatternList
	{
		int Count { get; }
		IAlwgPattern this[int index] { get; }
		IAlwgPattern this[string name] { get; }
		int IndexOf(string name);
		IAlwgPattern CreatePattern(string name);
		void Add(IAlwgPattern pattern);
		void RemoveAt(int index);
		void Rename(string oldName, string newName);
	}

	public class AlwgPatternList : IAlwgPatternList
	{
		private ArrayList patterns;
		private AlwgPatternSequenceList sequenceList;

		public AlwgPatternList(AlwgPatternSequenceList sequenceList)
		{
			this.patterns = new ArrayList();
			this.sequenceList = sequenceList;
		}

		public int Count
		{
			get { return this.patterns.Count; }
		}

		public IAlwgPattern this[int index]
		{
			get { return (IAlwgPattern)this.patterns[index]; }
		}

		public IAlwgPattern this[string name]
		{
			get { return this[this.IndexOf(name)]; }
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < this.patterns.Count; i++)
			{
				if (this[i].Name.ToLower().Equals(name.ToLower()))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A new empty pattern; it joins the list through Add.
		/// </summary>
		public IAlwgPattern CreatePattern(string name)
		{
			return new AlwgPattern(name);
		}

		public void Add(IAlwgPattern pattern)
		{
			this.patterns.Add(pattern);
		}

		/// <summary>
		/// Removes the pattern; the sequence cells that held it get the default pattern.
		/// </summary>
		public void RemoveAt(int index)
		{
			IAlwgPattern pattern = this[index];
			this.patterns.RemoveAt(index);
			this.sequenceList.ReplacePattern(pattern, this.sequenceList.DefaultPattern);
		}

		public void Rename(string oldName, string newName)
		{
			this[oldName].Name = newName;
		}
	}
}
