using System;
using System.Collections;
namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    /// <summary>
    /// The pivots of one WavePatternClass at one moment, for undo and redo.
    /// restore() puts them back into the pattern through its own clear and add,
    /// so that the graph and the table, which listen to the pattern, follow.
    /// </summary>
    public class WavePatternMemento : IMemento
    {
        private WavePatternClass wavePattern;
        private PivotListClass pivots;

        public WavePatternMemento( WavePatternClass wp )
        {
            this.wavePattern = wp;
            this.pivots = wp.Pivots.Clone();
        }

        /// <summary>
        /// The pattern whose pivots this memento keeps.
        /// </summary>
        public WavePatternClass WavePattern
        {
            get
            {
                return this.wavePattern;
            }
        }

        public void restore()
        {
            // addPivots takes an ArrayList, so the saved pivots are copied out of the
            // PivotListClass one by one.
            ArrayList array = new ArrayList();
            PivotListClass copy = this.pivots.Clone();
            for( int i = 0; i < copy.Count; i ++ )
            {
                array.Add( copy[i] );
            }
            // Clear first, then add, so the pattern ends up holding exactly the saved pivots in
            // their saved order, instead of having them appended to its current ones.
            this.wavePattern.clear();
            this.wavePattern.addPivots( array );
        }
    }
}
