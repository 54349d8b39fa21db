// Stands in for EasyEXPERT's ALWG data service (Agilent.B1500.Test.Methods.ServiceInterface),
// which can't be had here: the sequences of patterns (one row per channel, one column per
// step) and the repeat count of each column, kept in memory.
using System;
using System.Collections;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Test.Methods.ServiceInterface
{
	public interface IAlwgPatternSequenceList
	{
		int Count { get; }
		IAlwgPatternSequence this[int row] { get; }
		int SequenceLength { get; }
		IAlwgPattern DefaultPattern { get; }
		IAlwgPatternRepetitionList RepetitionList { get; }
		void AddColumn(int count);
		void MoveColumnTo(int from, int to);
		void RemoveColumnAt(int index);
	}

	public interface IAlwgPatternSequence
	{
		IDescriptor Channel { get; }
		int Length { get; }
		IAlwgPattern this[int column] { get; set; }
	}

	public interface IAlwgPatternRepetitionList
	{
		int this[int column] { get; set; }
	}

	public class AlwgPatternSequenceList : IAlwgPatternSequenceList
	{
		private ArrayList sequences;
		private AlwgPatternRepetitionList repetitionList;
		private AlwgPattern defaultPattern;

		public AlwgPatternSequenceList(string[] channels)
		{
			this.sequences = new ArrayList();
			foreach (string channel in channels)
			{
				this.sequences.Add(new AlwgPatternSequence(new AlwgChannel(channel)));
			}
			this.repetitionList = new AlwgPatternRepetitionList();
			this.defaultPattern = new AlwgPattern("");
		}

		public int Count
		{
			get { return this.sequences.Count; }
		}

		public IAlwgPatternSequence this[int row]
		{
			get { return (IAlwgPatternSequence)this.sequences[row]; }
		}

		public int SequenceLength
		{
			get { return this.repetitionList.Items.Count; }
		}

		/// <summary>
		/// The empty pattern with the empty name that a new cell holds.
		/// </summary>
		public IAlwgPattern DefaultPattern
		{
			get { return this.defaultPattern; }
		}

		public IAlwgPatternRepetitionList RepetitionList
		{
			get { return this.repetitionList; }
		}

		/// <summary>
		/// Adds columns at the end: the default pattern in every row, repeat count 1.
		/// </summary>
		public void AddColumn(int count)
		{
			for (int n = 0; n < count; n++)
			{
				foreach (AlwgPatternSequence sequence in this.sequences)
				{
					sequence.Items.Add(this.defaultPattern);
				}
				this.repetitionList.Items.Add(1);
			}
		}

		/// <summary>
		/// Takes the column out and puts it in again at the new index: every row and the repeat count together.
		/// </summary>
		public void MoveColumnTo(int from, int to)
		{
			foreach (ArrayList items in this.ColumnLists())
			{
				object item = items[from];
				items.RemoveAt(from);
				items.Insert(to, item);
			}
		}

		public void RemoveColumnAt(int index)
		{
			foreach (ArrayList items in this.ColumnLists())
			{
				items.RemoveAt(index);
			}
		}

		/// <summary>
		/// Puts another pattern in every cell that holds the given one.
		/// </summary>
		public void ReplacePattern(IAlwgPattern oldPattern, IAlwgPattern newPattern)
		{
			foreach (AlwgPatternSequence sequence in this.sequences)
			{
				for (int column = 0; column < sequence.Length; column++)
				{
					if (sequence[column] == oldPattern)
					{
						sequence[column] = newPattern;
					}
				}
			}
		}

		// Each row's cells and the repeat counts: the lists that a column runs across.
		private ArrayList ColumnLists()
		{
			ArrayList lists = new ArrayList();
			foreach (AlwgPatternSequence sequence in this.sequences)
			{
				lists.Add(sequence.Items);
			}
			lists.Add(this.repetitionList.Items);
			return lists;
		}
	}

	public class AlwgPatternSequence : IAlwgPatternSequence
	{
		private IDescriptor channel;
		private ArrayList items;

		public AlwgPatternSequence(IDescriptor channel)
		{
			this.channel = channel;
			this.items = new ArrayList();
		}

		public IDescriptor Channel
		{
			get { return this.channel; }
		}

		public int Length
		{
			get { return this.items.Count; }
		}

		public IAlwgPattern this[int column]
		{
			get { return (IAlwgPattern)this.items[column]; }
			set { this.items[column] = value; }
		}

		internal ArrayList Items
		{
			get { return this.items; }
		}
	}

	public class AlwgPatternRepetitionList : IAlwgPatternRepetitionList
	{
		private ArrayList items;

		public AlwgPatternRepetitionList()
		{
			this.items = new ArrayList();
		}

		public int this[int column]
		{
			get { return (int)this.items[column]; }
			set { this.items[column] = value; }
		}

		internal ArrayList Items
		{
			get { return this.items; }
		}
	}

	/// <summary>
	/// A channel of the sequence list, e.g. PG11.
	/// </summary>
	public class AlwgChannel : IDescriptor
	{
		private string name;

		public AlwgChannel(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return this.name; }
		}
	}
}
