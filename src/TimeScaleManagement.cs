/*
 * Keeps one time range shared across two parallel lists of wave patterns and scalers, where entry
 * i of each list belongs together and index 0 serves as the reference. It listens to pivot and
 * refresh events from each wave pattern and recomputes the largest end time over all patterns on
 * pivot changes and on refresh resume, pushing it to every scaler. Auto flags and manual limits
 * set through the public members are copied onto every scaler, and the range it exposes is read
 * back from the first scaler after each update.
 */
using System;
using System.Collections;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    /// <summary>
    /// TimeScaleManagement class
    /// TimeScaleを制御
    /// AutoTimeScaleを制御
    ///
    /// ボトムバー全体で共有する最大時間、最小時間を設定させる管理。
    /// </summary>
    public class TimeScaleManagement
    {
        /// <summary>
        /// Parallel to scalerArray, with the same index pairing a pattern with its scaler;
        /// setMaxTime and setMinTime index scalerArray by this list's count, so both lists must
        /// stay the same length.
        /// </summary>
        private ArrayList wavePatterns;
        private ArrayList scalerArray;
        public Time TimeMax
        {
            get
            {
                return timeMax;
            }
        }

        public Time TimeMin
        {
            get
            {
                return timeMin;
            }
        }
        /// <summary>
        /// Cached from the first scaler after each update rather than computed here, so it reflects
        /// whatever that scaler actually stored.
        /// </summary>
        private Time timeMax;
        private Time timeMin;
        private bool timeMaxAuto;
        private bool timeMinAuto;
        /// <summary>
        /// False between a refreshSuspended and a refreshResumed event; while false only pivot
        /// additions skip recalculation, and moves and deletions still recompute.
        /// </summary>
        private bool enableRefresh;
        public bool TimeMaxAuto
        {
            get
            {
                return timeMaxAuto;
            }
            set
            {
                timeMaxAuto = value;
                // The flag is mirrored to every scaler, and switching it on immediately recomputes
                // the shared maximum from the patterns.
                for (int i = 0; i < this.scalerArray.Count; i++)
                {
                    ((Scaler)this.scalerArray[i]).TimeMaxAuto = value;
                }
                if (value == true)
                {
                    setAutoTimeScale();
                }
            }
        }

        public bool TimeMinAuto
        {
            get
            {
                return timeMinAuto;
            }
            set
            {
                timeMinAuto = value;
                // The flag is mirrored to every scaler; switching it on lets each scaler derive
                // its own minimum, and the first one's is cached.
                for (int i = 0; i < this.scalerArray.Count; i++)
                {
                    ((Scaler)this.scalerArray[i]).TimeMinAuto = value;
                }
                if (value == true)
                {
                    setMinAutoTimeScale();
                }
            }
        }
        public TimeScaleManagement(System.Collections.ArrayList wavePatterns, System.Collections.ArrayList scalerArray)
        {
            this.wavePatterns = wavePatterns;
            this.scalerArray = scalerArray;
            // Hooks up every pattern already in the list; patterns added later are subscribed in
            // Add.
            for (int i = 0; i < wavePatterns.Count; i++)
            {
                ((WavePatternClass)wavePatterns[i]).pivotMoved += new WavePatternClass.PivotMovedHandler(TimeScaleManagement_pivotMoved);
                ((WavePatternClass)wavePatterns[i]).pivotAdded += new WavePatternClass.PivotAddedHandler(TimeScaleManagement_pivotAdded);
                ((WavePatternClass)wavePatterns[i]).pivotDeleted += new WavePatternClass.PivotDeletedHandler(TimeScaleManagement_pivotDeleted);
                ((WavePatternClass)wavePatterns[i]).refreshSuspended += new EventHandler(TimeScaleManagement_refreshSuspended);
                ((WavePatternClass)wavePatterns[i]).refreshResumed += new EventHandler(TimeScaleManagement_refreshResumed);
            }
            this.initialize();
        }
        public void initialize()
        {
            // With no scalers the cached limits stay unset, but enableRefresh is still turned on
            // below.
            if (scalerArray.Count > 0)
            {
                timeMin =((Scaler)this.scalerArray[0]).TimeMin;
                timeMax = ((Scaler)this.scalerArray[0]).TimeMax;
                // Assigning through the properties, not the fields, copies the first scaler's auto
                // flags to all other scalers and triggers the auto recalculations.
                TimeMinAuto = ((Scaler)this.scalerArray[0]).TimeMinAuto;
                TimeMaxAuto = ((Scaler)this.scalerArray[0]).TimeMaxAuto;
                if (timeMaxAuto)
                {
                    setAutoTimeScale();
                }
            }
            this.enableRefresh = true;
        }
        public void Add(WavePatternClass wp, Scaler scale)
        {
            wavePatterns.Add(wp);
            scalerArray.Add(scale);
            wp.pivotMoved += new WavePatternClass.PivotMovedHandler(TimeScaleManagement_pivotMoved);
            wp.pivotAdded += new WavePatternClass.PivotAddedHandler(TimeScaleManagement_pivotAdded);
            wp.pivotDeleted += new WavePatternClass.PivotDeletedHandler(TimeScaleManagement_pivotDeleted);
            wp.refreshSuspended += new EventHandler(TimeScaleManagement_refreshSuspended);
            wp.refreshResumed += new EventHandler(TimeScaleManagement_refreshResumed);
            // Re-running initialize makes the new scaler adopt the first scaler's limits and auto
            // flags, and also sets enableRefresh back to true.
            initialize();
        }
        void TimeScaleManagement_pivotMoved(Pivot p, int index)
        {
            this.setAutoTimeScale();
        }
        void TimeScaleManagement_pivotAdded(Pivot p)
        {
            // Additions made between refreshSuspended and refreshResumed are batched, because the
            // resume handler does one recalculation at the end.
            if (enableRefresh)
            {
                this.setAutoTimeScale();
            }
        }
        void TimeScaleManagement_refreshSuspended(object sender, EventArgs e)
        {
            this.enableRefresh = false;
        }

        void TimeScaleManagement_refreshResumed(object sender, EventArgs e)
        {
            this.enableRefresh = true;
            setAutoTimeScale();
        }
        void TimeScaleManagement_pivotDeleted(int index)
        {
            this.setAutoTimeScale();
        }
        /// <summary>
        /// Takes the largest getMaxTime over all patterns and hands it to each scaler's setMaxTime;
        /// for example, pattern maxima 2, 5 and 3 give 5. It needs at least one pattern and one
        /// scaler, since index 0 is read unconditionally, and it runs whenever called, even with
        /// TimeMaxAuto off.
        /// </summary>
        private void setAutoTimeScale()
        {
            Time maxTime = ((WavePatternClass)this.wavePatterns[0]).getMaxTime();
            for (int i = 1; i < wavePatterns.Count; i++)
            {
                Time max = ((WavePatternClass)this.wavePatterns[i]).getMaxTime();
                if (maxTime < max)
                    maxTime = max;
            }
            for (int i = 0; i < scalerArray.Count; i++)
            {
                ((Scaler)this.scalerArray[i]).setMaxTime(maxTime);
            }
            // Read back from the first scaler so the cached maximum matches what setMaxTime
            // actually stored.
            timeMax = ((Scaler)this.scalerArray[0]).TimeMax;
        }
        private void setMinAutoTimeScale()
        {
            // Each scaler derives its own automatic minimum; only the first scaler's result is
            // cached in timeMin.
            for (int i = 0; i < scalerArray.Count; i++)
            {
                ((Scaler)this.scalerArray[i]).setAutoMinTime();
            }
            timeMin = ((Scaler)this.scalerArray[0]).TimeMin;
        }
        public void setMaxTime(Time max)
        {
            // In manual mode the argument goes to every scaler; in auto mode it is ignored and the
            // maximum is recomputed from the patterns instead.
            if (timeMaxAuto == false)
            {
                this.timeMax = max;
                for (int i = 0; i < wavePatterns.Count; i++)
                {
                    ((Scaler)this.scalerArray[i]).TimeMax = max;
                }
            }
            else
            {
                setAutoTimeScale();
            }
        }
        public void setMinTime(Time min)
        {
            // In manual mode the argument goes to every scaler; in auto mode it is ignored and
            // each scaler recomputes its own minimum.
            if (timeMinAuto == false)
            {
                this.timeMin = min;
                for (int i = 0; i < wavePatterns.Count; i++)
                {
                    ((Scaler)this.scalerArray[i]).TimeMin = min;
                }
            }
            else
            {
                setMinAutoTimeScale();
            }
        }
    }
}
