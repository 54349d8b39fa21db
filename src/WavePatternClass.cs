/*
 * Holds an editable waveform made of time-and-voltage pivots for the ALWG editor. It wraps a
 * PivotListClass and reports every change through events so that views can follow it. Edits go
 * through addPivot, addAndCheckPivot, insertPivot, the movePivot overloads and deletePivot, and
 * each one then changes the list and raises events; insertPivot and the move methods first clamp
 * the level to ±HVSPGU_MAX_VOLTAGE and fit the time between its neighbours. addPivot,
 * addAndCheckPivot, insertPivot, deletePivot and movePivotByTable call wavePatternEdited before
 * they change the list, so listeners get a memento built beforehand. The clamping assumes that
 * pivot indices run in ascending time order.
 */
using System;
using System.Collections;
using Agilent.B1500.Test.Methods.ServiceInterface;
namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    public class WavePatternClass : IWavePatternEditCommand
    {
        private string patternName;
        /// <summary>
        /// Backing list for every edit. Its pivotCountChanged event is relayed as
        /// wavePatternPivotsNumChanged.
        /// </summary>
        private PivotListClass pivots;
        /// <summary>
        /// Limit checked by insertPivot and enableAdd; addPivot relies on the list's own
        /// permitPivotAddition instead.
        /// </summary>
        const int MAX_PIVOTS_NUM = 1023;
        /// <summary>
        /// Largest allowed time gap between a pivot and its left neighbour, in Time units, exposed
        /// as ALWG_MAX_DELTA_TIME.
        /// </summary>
        const double MAX_DELTA_TIME = 0.67108863;
        /// <summary>
        /// Largest absolute level. Levels beyond it are clamped to this value with their sign kept.
        /// </summary>
        const double HVSPGU_MAX_VOLTAGE = 40.0;

        #region Event handlers
        public delegate void PivotAddedHandler( Pivot p );
        public event PivotAddedHandler pivotAdded;
        public delegate void PivotInsertedHandler( Pivot p, int index );
        public event PivotInsertedHandler pivotInserted;
        public delegate void PivotDeletedHandler( int index );
        public event PivotDeletedHandler pivotDeleted;
        public delegate void PivotMovedHandler( Pivot p, int index );
        public event PivotMovedHandler pivotMoved;
        public delegate void PivotAddEnableHandler( bool enable );
        public event PivotAddEnableHandler pivotAddEnable;
        public delegate void PivotDeleteDisableHandler( );
        public event PivotDeleteDisableHandler pivotDeleteDisable;
        public delegate void PivotDeleteEnableHandler( );
        public event PivotDeleteEnableHandler pivotDeleteEnable;
        public delegate void PivotClearHandler();
        public event PivotClearHandler pivotClear;
        /// <summary>
        /// Receives a memento built before the edit is applied.
        /// </summary>
        public delegate void WavePatternChangedHandler( WavePatternMemento wpm );
        public event WavePatternChangedHandler wavePatternChanged;
        public delegate void WavePatternPivotsNumChangedHandler( WavePatternClass myself, int count );
        public event WavePatternPivotsNumChangedHandler wavePatternPivotsNumChanged;
        /// <summary>
        /// Raised around addPivots so listeners can hold off redrawing while many pivots are
        /// appended.
        /// </summary>
        public event System.EventHandler refreshSuspended;
        public event System.EventHandler refreshResumed;
        #endregion

        #region Constructors and Clone
        /// <summary>
        /// Copies each shape entry into a new Pivot, with PulseSwitch becoming Enabled. If the
        /// shape is null or empty, initialize seeds two 0 V pivots at times 0 and 0.001.
        /// </summary>
        public WavePatternClass( string name, IAlwgTimeAndVoltagePivotList shape )
        {
            ArrayList array = new ArrayList();
            if( shape != null )
            {
                for( int i = 0, n = shape.Count; i < n; i ++ )
                {
                    array.Add( new Pivot( new Voltage( shape[i].Voltage ), new Time( shape[i].Time ), shape[i].PulseSwitch ) );
                }
            }
            pivots = new PivotListClass(array);
            this.patternName = name;
            this.initialize();
            // Hooked after initialize, so the seeding pivots do not raise
            // wavePatternPivotsNumChanged.
            this.pivots.pivotCountChanged += new PivotListClass.PivotsCountChangedHandler(pivots_pivotCountChanged);
        }
        /// <summary>
        /// The constructor seeds two default pivots when given a null shape, so the list is cleared
        /// first. Each pivot is then rebuilt from its values and passed through addPivot, which can
        /// reject one if the list refuses it.
        /// </summary>
        public WavePatternClass Clone()
        {
            WavePatternClass wpc = new WavePatternClass( this.Name, null );
            wpc.pivots.clear();
            for( int i = 0; i < this.Count; i ++ )
            {
                wpc.addPivot( new Pivot( new Voltage( this[i].Level.Value ), new Time( this[i].Time.Value ), this[i].Enabled ) );
            }
            return wpc;
        }
        /// <summary>
        /// clear raises pivotClear and pivotDeleteDisable. Each source pivot's Clone then goes
        /// through addPivot, which raises its add events once per pivot.
        /// </summary>
        public void Copy( WavePatternClass source )
        {
            this.clear();
            for( int i = 0; i < source.Count; i ++ )
            {
                this.addPivot( source[i].Clone() );
            }
        }
        /// <summary>
        /// Compares the counts, then compares pivots pairwise by index with Pivot.Equals. A null
        /// argument throws on wp.Count.
        /// </summary>
        public bool Equals( WavePatternClass wp )
        {
            if( wp.Count != this.Count ) return false;
            for( int i = 0; i < wp.Count; i ++ )
            {
                if( !this[i].Equals( wp[i] ) )
                    return false;
            }
            return true;
        }
        #endregion

        #region public properties
        public static int MAXIMUM_PIVOTS_NUM
        {
            get
            {
                return MAX_PIVOTS_NUM;
            }
        }
        public string Name
        {
            get
            {
                return this.patternName;
            }
            set
            {
                this.patternName = value;
            }
        }
        public int Count
        {
            get
            {
                // Returns -1 only if pivots is null; the constructor always assigns it.
                return pivots != null ? pivots.Count : -1;
            }
        }
        public Pivot this[int index]
        {
            get
            {
                return pivots[index];
            }
            set
            {
                pivots[index] = value;
            }
        }
        public PivotListClass Pivots
        {
            get
            {
                return this.pivots;
            }
        }
        /// <summary>
        /// Delta(Pivot) and Delta(Time)
        /// </summary>
        public Pivot delta( int index )
        {
            try
            {
                if( index < Count )
                {
                    Voltage delta_level = new Voltage( this[index].Level.L );
                    Time delta_time = index == 0 ? new Time( this[0].Time.T) : new Time( this[index].Time.T - this[index-1].Time.T );
                    return new Pivot( delta_level, delta_time, this[index].Enabled );
                }
                throw new Exception("Out of index: public Pivot delta( int index )");
            }
            catch( Exception e ) 
            {
                throw e;
            }
        }
        /// <summary>
        /// Delta(Time)
        /// </summary>
        public Time deltaT( int index )
        {
            try
            {
                if( index < Count )
                {
                    return index == 0 ? this[0].Time : new Time( this[index].Time.T - this[index-1].Time.T );
                }
                throw new Exception("Out of index: public Time deltaT( int index )");
            }
            catch( Exception e ) 
            {
                throw e;
            }
        }
        /// <summary>
        /// Delta(Level)
        /// </summary>
        public Voltage deltaV( int index )
        {
            try
            {
                if( index < Count )
                {
                    return index == 0 ? this[0].Level : new Voltage( this[index].Level.L - this[index-1].Level.L );
                }
                throw new Exception("Out of index: public Time deltaT( int index )");
            }
            catch( Exception e ) 
            {
                throw e;
            }
        }
        #endregion
        #region public methods
		/// <summary>
		/// Empties the list without raising a memento. initialize is not re-run, so the pattern
		/// stays empty until pivots are added.
		/// </summary>
		public void clear()
		{
			pivots.clear();
			if( pivotClear != null )
				pivotClear();
            if ( pivotDeleteDisable != null )
                pivotDeleteDisable();
		}

		/// <summary>
		/// Seeds the default two-pivot shape only when the list is empty.
		/// </summary>
		public void initialize()
		{
			if ( pivots.Count == 0 )
			{
				this.addPivot( new Pivot( new Voltage(0), new Time(0), true ) );
				this.addPivot( new Pivot( new Voltage(0), new Time(0.001), true ) );
			}
		}
        /// <summary>
        /// Decides whether the selected pivot may be deleted. Endpoints, and any pattern with fewer
        /// than three pivots, always disable deletion. An interior pivot is deletable only if its
        /// two neighbours would be no more than ALWG_MAX_DELTA_TIME apart: with neighbours at 0.1
        /// and 0.9 the gap is 0.8, so deletion is disabled.
        /// </summary>
        public void Selected( int index )
        {
            if (index == 0 || index == (this.Count - 1) || this.Count < 3)
            {
                if (pivotDeleteDisable != null)
                    pivotDeleteDisable();
            }
            else
            {
                if ((this[index + 1].Time - this[index - 1].Time) > this.ALWG_MAX_DELTA_TIME)
                {
                    if (pivotDeleteDisable != null)
                        pivotDeleteDisable();
                }
                else
                {
                    if (pivotDeleteEnable != null)
                        pivotDeleteEnable();
                }
            }
        }
		/// <summary>
		/// Appends without clamping the level or time. Adding happens only if the list permits it,
		/// and the return value reports whether it did.
		/// </summary>
		public bool addPivot( Pivot p )
		{
			if ( permitPivotAddition( p ) )
			{
                wavePatternEdited();
                this.pivots.add( p );
                if( pivotAdded != null )
                    pivotAdded( p );
                // A third pivot makes an interior pivot possible, so deletion is enabled.
                if( pivots.Count >= 3 && this.pivotDeleteEnable != null )
                    this.pivotDeleteEnable();
                // Adding stays enabled only if the new last pivot leaves room before it, as judged
                // by enableAdd.
                if( pivots.Count >= 2 && pivotAddEnable != null )
                    this.pivotAddEnable( this.enableAdd( this.pivots.Count - 1 ) );
                return true;
			}
            return false;
		}
        /// <summary>
        /// The results of addPivot are ignored, so pivots the list refuses are dropped without
        /// notice. pivotDeleteDisable is raised at the end whatever the count.
        /// </summary>
        public int addPivots( ArrayList array )
        {
            int progress = 0;
            if( this.refreshSuspended != null )
                this.refreshSuspended( this, System.EventArgs.Empty );
            foreach( Pivot p in array )
            {
                this.addPivot( p );
            }
            if( this.refreshResumed != null )
                this.refreshResumed( this, System.EventArgs.Empty );
            if( this.pivotDeleteDisable != null )
                this.pivotDeleteDisable();
            return progress;
        }
        /// <summary>
        /// Appends a copy of p and returns it, leaving p unchanged. The copy's time is raised to
        /// one TIME_RESOLUTION after the last pivot if it is closer than that, then capped at the
        /// last pivot plus ALWG_MAX_DELTA_TIME. There is no level clamp and no permitPivotAddition
        /// check.
        /// </summary>
        public Pivot addAndCheckPivot(Pivot p)
        {
            Pivot p_added = p.Clone( );
            // Both tests read p.Time, the time that was requested. On an empty list both pass
            // because index 0 always succeeds.
            if ( !this.greaterOrEqualToLeftTimeResln( this.Count, p.Time ) )
            {
                p_added.Time = this[Count-1].Time + Time.TIME_RESOLUTION;
            }
            if ( !this.checkDeltaT( this.Count, p.Time ) )
            {
                p_added.Time = this[this.Count-1].Time + ALWG_MAX_DELTA_TIME;
            }
            wavePatternEdited();
            this.pivots.add( p_added );
            if( pivotAdded != null )
                pivotAdded( p_added );
            if ( this.pivotDeleteDisable != null )
                this.pivotDeleteDisable();
            if( pivots.Count >= 2 && pivotAddEnable != null )
                this.pivotAddEnable( this.enableAdd( this.pivots.Count - 1 ));
            return p_added;
        }
		/// <summary>
		/// Clamps and inserts p itself and returns it, or returns null once MAX_PIVOTS_NUM pivots
		/// exist.
		/// </summary>
		public Pivot insertPivot( Pivot p )
		{
            if( this.pivots.Count >= MAX_PIVOTS_NUM ) return null;
            // The insertion slot is the first pivot with a later time. If no pivot is later, the
            // slot stays at the last index.
            int idx = this.Count - 1;
			this.wavePatternEdited();
			for (int i = 0; i < this.Count; i ++)
			{
				if ( p.Time < this[i].Time )
				{
					idx = i;
					break;
				}
			}
            // Example: 55 V becomes 40 V and -55 V becomes -40 V. 0 V is within range, so
            // Math.Sign's zero case is never reached here.
            if (!withInMaxVoltage(p.Level))
            {
                if (Math.Sign(p.Level.L) > 0)
                    p.Level = ALWG_HVSPGU_MAX_VOLTAGE;
                else
                    p.Level = -1.0 * ALWG_HVSPGU_MAX_VOLTAGE;
            }
            // The time is pushed to at least one resolution after the left neighbour of the slot.
            if( !this.greaterOrEqualToLeftTimeResln( idx, p.Time ) )
            {
                p.Time = this[idx-1].Time + Time.TIME_RESOLUTION;
            }
            // The right-side fitting applies only when the slot is not the last index.
            if( idx != this.Count - 1 )
            {
                if( !this.smallerOrEqualToRightTimeResln( idx-1, p.Time ) )
                {
                    p.Time = this[idx].Time - Time.TIME_RESOLUTION;
                }
                // When the gap to the left is two resolutions or less, the pivot is pinned exactly
                // one resolution after its left neighbour.
                if (p.Time - this[idx - 1].Time <= 2.0*Time.TIME_RESOLUTION)
                {
                    p.Time = this[idx - 1].Time + Time.TIME_RESOLUTION;
                }
            }
            // The list reports the final position through idx, and the events use that position.
            this.pivots.insert( p , out idx );
            if( this.pivotInserted != null )
                this.pivotInserted( p, idx );
            if( pivots.Count >= 3 && this.pivotDeleteEnable != null )
                this.pivotDeleteEnable();
            if( this.pivotAddEnable != null )
                this.pivotAddEnable( this.enableAdd( idx ) );
            return p;
		}
        /// <summary>
        /// True when a pivot could fit between index-1 and index, which requires a gap of at least
        /// two TIME_RESOLUTION steps and fewer than MAX_PIVOTS_NUM pivots. Index 0 has no left
        /// neighbour, so it always returns false.
        /// </summary>
        public bool enableAdd( int index )
        {
            if( index == 0 ) return false;
            if( this[index].Time - this[index-1].Time < Time.TIME_RESOLUTION * 2 )
                return false;
            if ( this.pivots.Count < MAX_PIVOTS_NUM )
                return true;
            return false;
        }
		/// <summary>
		/// After the deletion, index names the pivot that followed the deleted one. Deletion is
		/// disabled when two or fewer pivots remain, when an edge pivot was removed, or when the
		/// pivots around the slot are now more than ALWG_MAX_DELTA_TIME apart.
		/// </summary>
		public void deletePivot( int index )
		{
            this.wavePatternEdited();
			this.pivots.delete( index );
            if( this.pivotDeleted != null )
                this.pivotDeleted( index );
            if( (this.pivots.Count <= 2) 
                || (index == 0) || (index >= (this.pivots.Count-1))
                )
            {
                if( this.pivotDeleteDisable != null )
                    this.pivotDeleteDisable();
            }
            else
            {
                if( (this[index+1].Time-this[index-1].Time) > this.ALWG_MAX_DELTA_TIME )
                    if( this.pivotDeleteDisable != null )
                        this.pivotDeleteDisable();
            }
            // If index is past the end, the check falls back to the last pivot. This method only
            // ever raises pivotAddEnable(true).
            if( this.enableAdd( index < this.pivots.Count ? index : this.pivots.Count-1 )
                && this.pivotAddEnable != null )
                this.pivotAddEnable( true );
        }
        /// <summary>
        /// True when p's time lies between the neighbours of index, inclusive. The first pivot
        /// checks only its right neighbour and the last pivot checks only its left.
        /// </summary>
        public bool withInBoundary( Pivot p, int index )
        {
            if( index == 0 )
            {			
                if ( this[index + 1].Time >= p.Time ) return true;
            }
            else if( index == (this.Count - 1) )
            {
                if ( this[index - 1].Time <= p.Time ) return true;
            }
            else
            {
                if (this[index - 1].Time <= p.Time && 
                    p.Time <= this[index + 1].Time) return true;

            }
            return false;
        }
        // compute Max
        public Time getMaxTime()
        {
            Time max_time_offset = Time.Abs(this[0].Time);
            for (int i = 1; i < this.Count; i++)
            {
                if (max_time_offset < Time.Abs(this[i].Time))
                {
                    max_time_offset = Time.Abs(this[i].Time);
                }
            }
            return max_time_offset;
        }
        /// <summary>
        /// Compares magnitudes: levels 2 V and -5 V give 5 V.
        /// </summary>
        public Voltage getAbsMaxVoltage()
        {
            Voltage max_voltage = Voltage.Abs(this[0].Level);
            for (int i = 1; i < this.Count; i++)
            {
                if (max_voltage < Voltage.Abs(this[i].Level))
                {
                    max_voltage = Voltage.Abs(this[i].Level);
                }
            }
            return max_voltage;
        }
        /// <summary>
        /// Signed maximum: levels 2 V and -5 V give 2 V.
        /// </summary>
        public Voltage getMaxVoltage()
        {
            Voltage max_voltage = this[0].Level;
            for (int i = 1; i < this.Count; i++)
            {
                if (max_voltage < (this[i].Level))
                {
                    max_voltage = (this[i].Level);
                }
            }
            return max_voltage;
        }
        /// <summary>
        /// Signed minimum: levels 2 V and -5 V give -5 V.
        /// </summary>
        public Voltage getMinVoltage()
        {
            Voltage min_voltage = this[0].Level;
            for (int i = 1; i < this.Count; i++)
            {
                if (min_voltage > (this[i].Level))
                {
                    min_voltage = (this[i].Level);
                }
            }
            return min_voltage;
        }
        public Time ALWG_MAX_DELTA_TIME
        {
            get
            {
                return new Time(WavePatternClass.MAX_DELTA_TIME);
            }
        }
        /// <summary>
        /// index is the slot being filled, so callers pass Count when appending. The method is true
        /// for index 0 or when t is at most ALWG_MAX_DELTA_TIME after pivot index-1.
        /// </summary>
        public bool checkDeltaT(int index, Time t)
        {
            if ( index == 0 ) return true;
            if ( (t - this[index-1].Time) > ALWG_MAX_DELTA_TIME )
                return false;
            return true;
        }

        public Voltage ALWG_HVSPGU_MAX_VOLTAGE
        {
            get
            {
                return new Voltage(WavePatternClass.HVSPGU_MAX_VOLTAGE);
            }
        }
        /// <summary>
        /// Updates the existing pivot in place from a clamped copy of p. Enabled is left unchanged
        /// and no memento is raised.
        /// </summary>
        public Pivot movePivot( int index, Pivot p )
        {
            Pivot p_moved = p.Clone();
            if (!withInMaxVoltage(p.Level))
            {
                if (Math.Sign(p.Level.L) > 0)
                    p_moved.Level = ALWG_HVSPGU_MAX_VOLTAGE;
                else
                    p_moved.Level = -1.0 * ALWG_HVSPGU_MAX_VOLTAGE;
            }
            // The minimum-resolution step runs after the maximum-gap cap, so the minimum spacing
            // wins if they conflict.
            if (!this.withInMaxDeltaT(index, p_moved.Time))
            {
                p_moved.Time = this[index - 1].Time + this.ALWG_MAX_DELTA_TIME;
            }
            if( !this.greaterOrEqualToLeftTimeResln( index, p_moved.Time ) )
            {
                p_moved.Time = this[index-1].Time + Time.TIME_RESOLUTION;
            }
            // The first pivot keeps its time, so only its level can change.
            if (index == 0)
            {
                p_moved.Time = this[0].Time;
            }
            else if( index != this.Count - 1 )
            {
                // Example: left neighbour at 0.1, right at 0.2 and a request of 0.5. The 0.4 gap
                // is within the cap, but the time is then pulled to 0.2 minus one resolution.
                if( !this.smallerOrEqualToRightTimeResln( index, p.Time ) )
                {
                    p_moved.Time = this[index+1].Time - Time.TIME_RESOLUTION;
                }
                if( (this[index+1].Time-this[index-1].Time) <= 2*Time.TIME_RESOLUTION )
                {
                    p_moved.Time = this[index-1].Time + Time.TIME_RESOLUTION;
                }
            }            

            this[index].Level = p_moved.Level;
            this[index].Time = p_moved.Time;
            if( this.pivotMoved != null )
                this.pivotMoved( p_moved, index );
            if( this.pivotAddEnable != null )
                this.pivotAddEnable( this.enableAdd( index ) );
            return this[index];
        }
        /// <summary>
        /// Keeps the pivot's time and Enabled, clamps the level, then delegates to the Pivot
        /// overload. That overload raises pivotAddEnable as well.
        /// </summary>
        public void movePivot( int index, Voltage l )
        {
            if (!withInMaxVoltage(l))
            {
                if (Math.Sign(l.L) > 0)
                    l = ALWG_HVSPGU_MAX_VOLTAGE;
                else
                    l = -1.0 * ALWG_HVSPGU_MAX_VOLTAGE;
            }
            this.movePivot(index, new Pivot(l, this[index].Time, this[index].Enabled));
            if (this.pivotAddEnable != null)
                this.pivotAddEnable(this.enableAdd(index));
        }
        /// <summary>
        /// Applies the same time rules as the Pivot overload, then delegates with the current
        /// level, where those rules run again on the adjusted time.
        /// </summary>
        public Pivot movePivot( int index, Time t )
        {
            Time t_moved = t.Clone();
            if (!this.withInMaxDeltaT(index, t))
            {
                t_moved = this[index - 1].Time + this.ALWG_MAX_DELTA_TIME;
            }
            if( !this.greaterOrEqualToLeftTimeResln( index, t ) )
            {
                t_moved = this[index-1].Time + Time.TIME_RESOLUTION;
            }
            if( index == 0 )
            {
                t_moved = this[0].Time;
            }
            else if( index != this.Count - 1 )
            {
                if( !this.smallerOrEqualToRightTimeResln( index, t ) )
                {
                    t_moved = this[index+1].Time - Time.TIME_RESOLUTION;
                }
                if( (this[index+1].Time-this[index-1].Time) <= 2*Time.TIME_RESOLUTION )
                {
                    t_moved = this[index-1].Time + Time.TIME_RESOLUTION;
                }
            }
            Pivot p_moved = new Pivot( this[index].Level, t_moved, this[index].Enabled );
            this.movePivot( index, p_moved );
            if( this.pivotAddEnable != null )
                this.pivotAddEnable( this.enableAdd( index ) );
            return p_moved;
        }
        /// <summary>
        /// Works like movePivot(int, Pivot), but it raises a memento first and also copies Enabled
        /// from p.
        /// </summary>
        public Pivot movePivotByTable(int index, Pivot p)
        {
            Pivot p_moved = p.Clone();
            this.wavePatternEdited();
            if (!withInMaxVoltage(p.Level))
            {
                if (Math.Sign(p.Level.L) > 0)
                    p_moved.Level = ALWG_HVSPGU_MAX_VOLTAGE;
                else
                    p_moved.Level = -1.0 * ALWG_HVSPGU_MAX_VOLTAGE;
            }
            if (!this.withInMaxDeltaT(index, p_moved.Time))
            {
                p_moved.Time = this[index - 1].Time + this.ALWG_MAX_DELTA_TIME;
            }
            if (!this.greaterOrEqualToLeftTimeResln(index, p_moved.Time))
            {
                p_moved.Time = this[index - 1].Time + Time.TIME_RESOLUTION;
            }
            if (index == 0)
            {
                p_moved.Time = this[0].Time;
            }
            else if (index != this.Count - 1)
            {
                if (!this.smallerOrEqualToRightTimeResln(index, p.Time))
                {
                    p_moved.Time = this[index + 1].Time - Time.TIME_RESOLUTION;
                }
                if ((this[index + 1].Time - this[index - 1].Time) <= 2 * Time.TIME_RESOLUTION)
                {
                    p_moved.Time = this[index - 1].Time + Time.TIME_RESOLUTION;
                }
            }

            this[index].Level = p_moved.Level;
            this[index].Time = p_moved.Time;
            this[index].Enabled = p_moved.Enabled;
            if (this.pivotMoved != null)
                this.pivotMoved(p_moved, index);
            if (this.pivotAddEnable != null)
                this.pivotAddEnable(this.enableAdd(index));
            return this[index];
        }
        #endregion
        #region private methods and members

        private bool permitPivotAddition( Pivot p )
        {
            return pivots.permitPivotAddition( p );
        }
        /// <summary>
        /// Builds the memento from this object before the caller changes the list.
        /// </summary>
        private void wavePatternEdited()
        {
            WavePatternMemento wpm = new WavePatternMemento(this);
            if (this.wavePatternChanged != null)
                this.wavePatternChanged(wpm);
        }
        private void pivots_pivotCountChanged(int count)
        {
            if (wavePatternPivotsNumChanged != null)
                wavePatternPivotsNumChanged(this, count);
        }
        /// <summary>
        /// The bound is inclusive: 40 V passes and 40.1 V fails.
        /// </summary>
        private bool withInMaxVoltage(Voltage l)
        {
            if (ALWG_HVSPGU_MAX_VOLTAGE < Voltage.Abs(l)) return false;
            return true;
        }
        private bool withInMaxDeltaT(int index, Time t)
        {
            return checkDeltaT(index, t);
        }
        /// <summary>
        /// Index 0 always passes. Otherwise t must be at least one TIME_RESOLUTION after pivot
        /// index-1.
        /// </summary>
        private bool greaterOrEqualToLeftTimeResln(int index, Time t)
        {
            if (index == 0) return true;
            if ((t - this[index - 1].Time) >= Time.TIME_RESOLUTION)
                return true;
            return false;
        }
        /// <summary>
        /// True when pivot index+1 is at least one TIME_RESOLUTION after t, so a pivot at index+1
        /// must exist.
        /// </summary>
        private bool smallerOrEqualToRightTimeResln(int index, Time t)
        {
            if ((this[index + 1].Time - t.T) >= Time.TIME_RESOLUTION)
                return true;
            return false;
        }
        #endregion
    }
}
