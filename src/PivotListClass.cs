/*
 * Keeps pivots in an ArrayList. Pivots are either appended after a permission check or inserted in
 * time order. Adding, inserting and deleting each raise pivotCountChanged with the new count;
 * clear and the indexer setter do not.
 */
using System;
using System.Collections;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	public class PivotListClass
	{
		private ArrayList array;
	
		public event PivotsCountChangedHandler pivotCountChanged;
		public Pivot this[int index]
		{
			get
			{
				return ((Pivot)array[index]);
												
			}
			set
			{
				array[index]=value;
			}
		}
		public int Count
		{
			get{return array.Count;}
		}
		public PivotListClass()
		{
			array=new ArrayList();
		}
		public PivotListClass(ArrayList pivots)
		{
			// Uses the given list itself rather than a copy.
			array=pivots;
		}
		public PivotListClass Clone()
		{
			ArrayList aL=new ArrayList();
			for(int i=0;i<array.Count;i++)
			{
				aL.Add(((Pivot)array[i]).Clone());
			}
			return new PivotListClass(aL);

		}
		public void clear()
		{
			array.Clear();
		}
		public bool permitPivotAddition(Pivot p)
		{
			// An empty list accepts any pivot before the MAXIMUM_PIVOTS_NUM cap is checked.
			if(Count==0)
				return true;
			if(this.Count>=WavePatternClass.MAXIMUM_PIVOTS_NUM)
				return false;
			Pivot lastP=this[this.Count-1];
			if(p.Time - lastP.Time >= Time.TIME_RESOLUTION)
			{
				return true;
			}
			return false;
			
		}
		public void add(Pivot p)
		{
			array.Add(p);
			if(this.pivotCountChanged!=null)
				this.pivotCountChanged(array.Count);
			
		}
		public void insert(Pivot p,out int index)
		{
			int i;
			// Scans from the end for the last pivot earlier than p; if none is earlier, i ends at
			// -1 and p goes first.
			for(i=Count-1;i>=0;i--)
			{
				if(p.Time> this[i].Time)
				{
					if(i==Count-1)
					{
						array.Add(p);
						break;
					}
					// On a tight gap, p is moved to one resolution past the earlier pivot: with
					// resolution 1 and neighbours at 10 and 12, p becomes 11.
					if(this[i+1].Time- this[i].Time <= 2*Time.TIME_RESOLUTION)
						p.Time=this[i].Time+Time.TIME_RESOLUTION;
					array.Insert(i+1,p);
					break;
				}
					
			}
			if(i<0)
				array.Insert(0,p);
			index=i+1;
			if(this.pivotCountChanged!=null)
				this.pivotCountChanged(array.Count);

		}
		public delegate void PivotsCountChangedHandler(int count);

		public void delete(int index)
		{
			array.RemoveAt(index);
			if(this.pivotCountChanged!=null)
				this.pivotCountChanged(array.Count);
		}
	}
}
