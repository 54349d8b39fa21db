/*
 * Converts between waveform values (Time on the horizontal axis, Voltage on the vertical) and
 * pixel positions on a WinForms Panel. It also derives the minor and major grid tick spacing for
 * both axes from the current ranges and panel size. Range setters and the auto-fit methods
 * setMaxTime and setMinAndMaxVoltage update the stored limits, rerun recomputeTimeTicks or
 * recomputeLevelTicks, then raise timeScaleChanged or levelScaleChanged so listeners can read the
 * new values. A panel resize reruns both tick computations without raising either event.
 */
using System;
using System.Windows.Forms;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    public class Scaler
    {
        #region constants

        /// <summary>
        /// Used both as the ±1.1 default voltage range and as the widening factor setMaxTime
        /// applies after rounding the time up.
        /// </summary>
        private const double TIME_SCALE_MARGIN = 1.1;

        #endregion

        #region constants

        /// <summary>
        /// Int32.MaxValue / 256 is 8388607 by integer division; levelToY and timeToX clamp
        /// coordinates far outside the panel to ±this value instead of casting arbitrarily large
        /// floats to int.
        /// </summary>
        private const int MaxPoint = Int32.MaxValue / 256;
        private const int MinPoint = -Int32.MaxValue / 256;
        private const float MaxPointF = Int32.MaxValue / 256;
        private const float MinPointF = -Int32.MaxValue / 256;

        #endregion

        #region private member variables

        private Panel graphicPanel;

        /// <summary>
        /// levelMax maps to pixel 0 at the top of the panel and levelMin to the panel height.
        /// </summary>
        private Voltage levelMin;
        private Voltage levelMax;
        /// <summary>
        /// When one of these is false, setMinAndMaxVoltage keeps that edge fixed; when both are
        /// false it does nothing.
        /// </summary>
        private bool    levelMinAuto;
        private bool    levelMaxAuto;

        /// <summary>
        /// timeMin maps to x = 0 and timeMax to the panel width.
        /// </summary>
        private Time    timeMin;
        private Time    timeMax;
        /// <summary>
        /// When timeMaxAuto is false, setMaxTime returns at once.
        /// </summary>
        private bool    timeMinAuto;
        private bool    timeMaxAuto;

        private bool    timeBaseScale;

        /// <summary>
        /// Invoked only after null checks. Both delegate types take no arguments, so handlers must
        /// read the new limits back from this object.
        /// </summary>
        private TimeScaleChangedHandler  onTimeScaleChanged;
        private LevelScaleChangedHandler onLevelScaleChanged;

        #endregion

        #region events

        public event TimeScaleChangedHandler timeScaleChanged
        {
            add    { this.onTimeScaleChanged += value; }
            remove { this.onTimeScaleChanged -= value; }
        }
        public event LevelScaleChangedHandler levelScaleChanged
        {
            add    { this.onLevelScaleChanged += value; }
            remove { this.onLevelScaleChanged -= value; }
        }

        #endregion

        #region public constructors

        /// <summary>
        /// The panel must not be null, because the tick computation reads its size during
        /// construction. The initial ranges are 0 to 1.1e-3 for time and -1.1 to 1.1 for level,
        /// with all auto flags set, and no event fires during construction.
        /// </summary>
        public Scaler(Panel gp)
        {
            graphicPanel = gp;

            levelMin = new Voltage(-TIME_SCALE_MARGIN);
            levelMax = new Voltage(TIME_SCALE_MARGIN);
            levelMinAuto = true;
            levelMaxAuto = true;

            timeMin = new Time(0);
            timeMax = new Time(1.1e-3);
            timeMinAuto = true;
            timeMaxAuto = true;

            timeBaseScale = false;

            recomputeTimeTicks();
            recomputeLevelTicks();

            graphicPanel.Resize += new EventHandler(graphicPanel_Resize);
        }

        #endregion

        #region properties

        /// <summary>
        /// Does nothing when the value compares equal; otherwise the ticks are recomputed before
        /// the event fires, so handlers see matching tick values.
        /// </summary>
        public Time TimeMax
        {
            get { return timeMax; }
            set {
                if (timeMax == value) return;
                timeMax = value;
                recomputeTimeTicks();
                if (onTimeScaleChanged != null)
                    onTimeScaleChanged();
            }
        }
        public Time TimeMin
        {
            get { return timeMin; }
            set {
                if (timeMin == value) return;
                timeMin = value;
                recomputeTimeTicks();
                if (onTimeScaleChanged != null)
                    onTimeScaleChanged();
            }
        }
        /// <summary>
        /// Moves both time limits with one tick recomputation and one event, and returns early only
        /// when both limits already match.
        /// </summary>
        public void SetTimeMinMax(Time min, Time max)
        {
            if(timeMin == min && timeMax == max)
                return;
            timeMin = min;
            timeMax = max;
            recomputeTimeTicks();
            if (onTimeScaleChanged != null)
                onTimeScaleChanged();
        }
        /// <summary>
        /// Raises timeScaleChanged but leaves the tick values alone, because the limits did not
        /// move.
        /// </summary>
        public bool TimeMaxAuto
        {
            get { return timeMaxAuto; }
            set {
                if (timeMaxAuto == value) return;
                timeMaxAuto = value;
                if (onTimeScaleChanged != null)
                    onTimeScaleChanged();
            }
        }
        public bool TimeMinAuto
        {
            get { return timeMinAuto; }
            set {
                if (timeMinAuto == value) return;
                timeMinAuto = value;
                if (onTimeScaleChanged != null)
                    onTimeScaleChanged();
            }
        }
        public bool TimeBaseScale
        {
            get { return timeBaseScale; }
            set { timeBaseScale = value; }
        }

        /// <summary>
        /// The fields from here on are derived tick values, overwritten by the recompute methods.
        /// Tick sizes and offsets are in pixels, while the Orig and Delta values are in axis units.
        /// </summary>
        private int majorTimeInterval = 5;
        public int MajorTimeInterval
        {
            get { return majorTimeInterval; }
        }

        private float minorTimeTick = 5;
        public float MinorTimeTick
        {
            get { return minorTimeTick; }
        }
        /// <summary>
        /// Pixel x of the first minor tick at or after timeMin.
        /// </summary>
        private int minorTimeTickOffset;
        public int MinorTimeTickOffset
        {
            get { return minorTimeTickOffset; }
        }

          /// <summary>
          /// Major tick origin, counted in minor intervals.
          /// </summary>
          int majorTimeIntervalOffset;
        public int MajorTimeIntervalOffset
        {
            get { return majorTimeIntervalOffset; }
        }

          double majorTimeOrig;
        public double MajorTimeOrig
        {
            get { return majorTimeOrig; }
        }
        
          double majorTimeDelta;
        public double MajorTimeDelta
        {
            get { return majorTimeDelta; }
        }
        
          double timeOrig;
        public double TimeOrig
        {
            get { return timeOrig; }
        }
        
          float timeOrigOffset;
        public float TimeOrigOffset
        {
            get { return timeOrigOffset; }
        }

          /// <summary>
          /// Index of the first minor tick modulo MajorTimeInterval, which is its place within a
          /// major group; C# % keeps the sign, so a negative timeMin can make it negative.
          /// </summary>
          int minorTimeOrigOffset;
        public int MinorTimeOrigOffset
        {
            get { return minorTimeOrigOffset; }
        }

        private int majorLevelInterval = 5;
        public int MajorLevelInterval
        {
            get { return majorLevelInterval; }
        }

        private float minorLevelTick = 5;
        public float MinorLevelTick
        {
            get { return minorLevelTick; }
        }

        private int minorLevelTickOffset;
        public int MinorLevelTickOffset
        {
            get { return minorLevelTickOffset; }
        }

          int majorLevelIntervalOffset;
        public int MajorLevelIntervalOffset
        {
            get { return majorLevelIntervalOffset; }
        }

          double majorLevelOrig;
        public double MajorLevelOrig
        {
            get { return majorLevelOrig; }
        }
          
          double majorLevelDelta;
        public double MajorLevelDelta
        {
            get { return majorLevelDelta; }
        }
        
          double levelOrig;
        public double LevelOrig
        {
            get { return levelOrig; }
        }

          float levelOrigOffset;
        public float LevelOrigOffset
        {
            get { return levelOrigOffset; }
        }

          int minorLevelOrigOffset;
        public int MinorLevelOrigOffset
        {
            get { return minorLevelOrigOffset; }
        }

        #endregion
        
        #region relative method

        /// <summary>
        /// Subtracting or adding 1e-10 before rounding absorbs floating error in quotients. For
        /// example, 0.3 / 0.1 evaluates to 2.9999999999999996, which Math.Floor turns into 2 but
        /// Floor turns into 3.
        /// </summary>
        private double Ceiling(double a)
        {
            return Math.Ceiling(a - 1e-10);
        }

        private double Floor(double a)
        {
            return Math.Floor(a + 1e-10);
        }

        /// <summary>
        /// Unlike the time setters, this always recomputes and raises levelScaleChanged, even when
        /// the value is unchanged.
        /// </summary>
        public Voltage LevelMax
        {
            get { return levelMax; }
            set
            {
                levelMax = value;
                recomputeLevelTicks();
                if (onLevelScaleChanged != null)
                    onLevelScaleChanged();
            }
        }

        public Voltage LevelMin
        {
            get { return levelMin; }
            set
            {
                levelMin = value;
                recomputeLevelTicks();
                if (onLevelScaleChanged != null)
                    onLevelScaleChanged();
            }
        }

        /// <summary>
        /// Changing this raises no event and moves no limit until the next setMinAndMaxVoltage
        /// call.
        /// </summary>
        public bool LevelMaxAuto
        {
            get { return levelMaxAuto; }
            set { levelMaxAuto = value; }
        }

        public bool LevelMinAuto
        {
            get { return levelMinAuto; }
            set { levelMinAuto = value; }
        }

        /// <summary>
        /// Goes through the TimeMin property, so the event fires only if timeMin was not already
        /// zero.
        /// </summary>
        public void setAutoMinTime()
        {
            this.TimeMin = new Time(0);
        }

        /// <summary>
        /// Rounds the leading digit of time up and widens the result by 1.1. Example: 3.2e-4 gives
        /// log -3.49, div -4, mantissa 3.2, mod 4, so newMax is 4.4e-4.
        /// </summary>
        public void setMaxTime(Time time)
        {
            if (!timeMaxAuto) return;
            double log = Math.Log10(time.Value);
            double div = Math.Floor(log);
            double mod = Math.Ceiling(Math.Pow(10, log - div));
            Time newMax = new Time(mod * TIME_SCALE_MARGIN * Math.Pow(10, div));

            // A maximum sitting exactly one TIME_RESOLUTION above time is the result of the bump
            // below, so it is kept.
            if( timeMax == (time + Time.TIME_RESOLUTION) )
                return;

            // If the rounded maximum equals time itself, it is moved one TIME_RESOLUTION higher so
            // that time stays below timeMax.
            if ((newMax != timeMax) || (newMax == time))
            {
                if (newMax == time)
                    newMax = new Time(time.T + Time.TIME_RESOLUTION.T);
                this.timeMax = newMax;
                recomputeTimeTicks();
                if (onTimeScaleChanged != null)
                    onTimeScaleChanged();
            }
        }

        /// <summary>
        /// Auto-fits the voltage axis around the data midpoint mid. Each side of the axis (levelMax
        /// - mid above, mid - levelMin below) is resized only when the data fills more than 85% or
        /// less than 50% of it. The new edge is then placed at twice the data's distance from mid.
        /// Example: with limits -1.1..1.1 and data 0..1, mid is 0.5 and upper is 0.6; since 0.5
        /// lies between 0.3 and 0.51, levelMax stays 1.1. Lower is 1.6 and 0.5 &lt; 0.8, so
        /// levelMin becomes 0.5 - 1.0 = -0.5.
        /// </summary>
        public void setMinAndMaxVoltage(Voltage min, Voltage max)
        {
            // There is nothing to fit when the data has zero span or both edges are fixed.
            if (min == max || (levelMinAuto == false && levelMaxAuto == false))
                return;

            Voltage mid = (max + min) / 2;
            Voltage upper = levelMax - mid;
            Voltage lower = mid - levelMin;
            Voltage newMax = levelMax;
            Voltage newMin = levelMin;

            // Pan the wave.
            if(max - mid > 0.85 * upper)                    // Pan to the bottom.
                newMax = (max - mid) * 2 + mid;
            else if ( max - mid < 0.5 * upper )             // Pan to the top.
                newMax = (max - mid) * 2 + mid;
            
            if ( mid - min > 0.85 * lower)                  //Pan to the top
                newMin = mid - (mid - min) * 2;
            else if( mid - min < 0.5 * lower )              // Pan to the bottom.
                newMin = mid - (mid - min) * 2;

            // To prevent scale = 0 here.
            if (newMin == min) 
                newMin = mid - 10 * Voltage.VOLTAGE_RESOLUTION;
            if(newMax == max)
                newMax = mid + 10 * Voltage.VOLTAGE_RESOLUTION;

            // Limit limitation. 
            if (levelMinAuto == false)
                newMin = levelMin;
            if (levelMaxAuto == false)
                newMax = levelMax;

            // Fires only when an edge actually moved; both edges are assigned before the single
            // recomputation.
            if (newMin != levelMin || newMax != levelMax)
            {
                levelMin = newMin;
                levelMax = newMax;
                recomputeLevelTicks();
                if (onLevelScaleChanged != null)
                    onLevelScaleChanged();
            }
        }
        
        /// <summary>
        /// powRange is the smallest power of ten not below max - min, so scaleDist lies in (0.1,
        /// 1]. Spans under 0.2 get 5 minors per major at 0.004·powRange, spans under 0.5 get 10 at
        /// 0.01·powRange, and wider spans get 5 at 0.02·powRange. Example: 0 to 1.1e-3 gives
        /// powRange 0.01, scaleDist 0.11, minor 4e-5 and majDelta 2e-4. Also writes timeOrig and
        /// timeOrigOffset directly.
        /// </summary>
        private void computeTimeTicks(double min, double max, out int major, out double minor, 
            out double majOrig, out double majDelta, out double minOrig)
        {
            double diff = max - min;
            double logRange = Math.Ceiling(Math.Log10(diff));
            double powRange = Math.Pow(10.0, logRange);

            double scaleMin  = min/powRange;
            double scaleMax  = max/powRange;
            double scaleDist = scaleMax - scaleMin;

            // Spans under 1e-4 use the 5 × 0.02 spacing regardless of scaleDist. If a major
            // interval would then be finer than TIME_RESOLUTION, minor becomes a fifth of it, so
            // one major interval equals one resolution step.
            if(max - min < 0.0001)
            {
                major = 5;
                minor = 0.02 * powRange;
                if (major * minor < Time.TIME_RESOLUTION.T)
                    minor = Time.TIME_RESOLUTION.T/5;
            }
            else if(scaleDist < 0.2)
            {
                major = 5;
                minor = 0.004 * powRange;
            }
            else if(scaleDist < 0.5)
            {
                major = 10;
                minor = 0.01 * powRange;
            }
            else
            {
                major = 5;
                minor = 0.02 * powRange;
            }

            majDelta = minor * major;
            // A positive min rounds the major origin down to at or below min; a zero or negative
            // min rounds it up to at or above min.
            if(Math.Sign(min) > 0)
                majOrig = Floor(min / majDelta) * majDelta;
            else
                majOrig = Ceiling(min / majDelta) * majDelta;

            // minOrig is the first minor tick at or after min. Its pixel offset comes from
            // timeToFX, so it depends on the current timeMin, timeMax and panel width.
            minOrig = Ceiling(min / minor) * minor;
            timeOrig = minOrig;
            timeOrigOffset = timeToFX(new Time(timeOrig));

            minorTimeOrigOffset = ((int)Ceiling(min / minor)) % major;
        }
        /// <summary>
        /// Uses the same spacing rule as computeTimeTicks, without the tiny-span case. Example with
        /// -1.1..1.1: diff 2.2, powRange 10 and scaleDist 0.22 give 10 minors of 0.1 per major of
        /// 1.0. That yields majOrig -1, minOrig -1.1 and minorLevelOrigOffset -11 % 10 = -1.
        /// </summary>
        private void computeLevelTicks(double min, double max, out int major, out double minor, 
            out double majOrig, out double majDelta, out double minOrig)
        {
            double diff = max - min;
            double logRange = Math.Ceiling(Math.Log10(diff));
            double powRange = Math.Pow(10.0, logRange);
            
            double scaleMin  = min/powRange;
            double scaleMax  = max/powRange;
            double scaleDist = scaleMax - scaleMin;
            
            if(scaleDist < 0.2)
            {
                major = 5;
                minor = 0.004 * powRange;
            }
            else if(scaleDist < 0.5)
            {
                major = 10;
                minor = 0.01 * powRange;
            }
            else
            {
                major = 5;
                minor = 0.02 * powRange;
            }

            majDelta = minor * major;

            majOrig = Ceiling(min / majDelta) * majDelta;

            minOrig = Ceiling(min / minor) * minor;
            levelOrig = minOrig;
            levelOrigOffset = levelToFY(new Voltage(levelOrig));

            minorLevelOrigOffset = ((int)Ceiling(min / minor)) % major;

            // A positive offset means the rounded-up major origin lies after the first minor tick.
            // For min 0.15 with minor 0.1 and major 5, minOrig is 0.2 and majOrig is 0.5, so
            // majOrig is moved back one major interval to 0.
            if(minorLevelOrigOffset > 0)
                majOrig = majOrig - majDelta;
        }
        /// <summary>
        /// Must run after any change to timeMin, timeMax or the panel width. minorTimeTick is the
        /// minor interval's share of the range times the width; for example, 4e-5 of 1.1e-3 on a
        /// 550-pixel panel is 20 pixels.
        /// </summary>
        public void recomputeTimeTicks()
        {
            int    major;
            double minor, majOrig, majDelta, minOrig;
            
            computeTimeTicks(timeMin.T, timeMax.T, out      major, out      minor, out      majOrig, out      majDelta, out      minOrig);

            majorTimeInterval       = major;
            majorTimeOrig           = majOrig;
            majorTimeDelta          = majDelta;
            minorTimeTick           = (float)((minor/(timeMax.T - timeMin.T))*graphicPanel.Width);
            minorTimeTickOffset     = timeToX(new Time(minOrig));
            majorTimeIntervalOffset = (int)Ceiling( majOrig / minor);
        }
        public void recomputeLevelTicks()
        {
            int   maj;
            double minor, majOrig, majDelta, minOrig;
            computeLevelTicks(levelMin.L, levelMax.L, out       maj, out      minor, out      majOrig, out      majDelta, out      minOrig);
            majorLevelInterval       = maj;
            majorLevelOrig           = majOrig;
            majorLevelDelta          = majDelta;
            minorLevelTick           = (float)((minor/(levelMax.L - levelMin.L))*graphicPanel.Height);
            minorLevelTickOffset     = levelToY(new Voltage(minOrig));
            majorLevelIntervalOffset = (int)Ceiling( majOrig / minor);
        }
        public int levelToY(Voltage voltage)
        {
            float retVal = levelToFY(voltage);

            if (retVal > MaxPointF)
                return (MaxPoint);
            else if (retVal < MinPointF)
                return (MinPoint);
            else
                return ((int)retVal);
        }
        /// <summary>
        /// y grows downward, so levelMax gives 0 and levelMin gives Height; with -1.1..1.1 on a
        /// 220-pixel panel, 0 V maps to 110. Assumes levelMax differs from levelMin.
        /// </summary>
        public float levelToFY(Voltage voltage)
        {
            return (float)((levelMax.L - voltage.L)/(levelMax.L - levelMin.L) * graphicPanel.Height);
        }

        /// <summary>
        /// Inverse of levelToFY for integer pixels, without clamping, so a y outside the panel
        /// gives a voltage beyond the limits.
        /// </summary>
        public Voltage yToLevel(int Y)
        {
            return new Voltage((double)Y/(double)graphicPanel.Height * (levelMin.L - levelMax.L) + levelMax.L);
        }

        public int timeToX(Time time)
        {
            float retVal = timeToFX(time);

            if (retVal > MaxPointF)
                return (MaxPoint);
            else if (retVal < MinPointF)
                return (MinPoint);
            else
                return ((int)retVal);
        }

        /// <summary>
        /// timeMin maps to 0 and timeMax to Width; assumes the two limits differ.
        /// </summary>
        public float timeToFX(Time time)
        {
            return (float)((time.T - timeMin.T)/(timeMax.T - timeMin.T) * graphicPanel.Width);
        }

        public Time xToTime(int X)
        {
            return new Time((double)X/(double)graphicPanel.Width * (timeMax.T - timeMin.T) + timeMin.T);
        }

        /// <summary>
        /// Each coordinate is clamped as in timeToX and levelToY.
        /// </summary>
        public System.Drawing.Point pivotToPoint(Pivot p)
        {
            return new System.Drawing.Point(timeToX(p.Time), levelToY(p.Level));
        }

        public Pivot pointToPivot(System.Drawing.Point p)
        {
            return new Pivot(yToLevel(p.Y), xToTime(p.X), true);
        }

        #endregion

        #region delegate

        public delegate void TimeScaleChangedHandler ();
        public delegate void LevelScaleChangedHandler();

        #endregion

        #region private event handler

        /// <summary>
        /// The pixel-valued tick fields depend on the panel size, so a resize recomputes both axes;
        /// no scale-changed event is raised.
        /// </summary>
        private void graphicPanel_Resize(object sender, EventArgs e)
        {
            recomputeTimeTicks();
            recomputeLevelTicks();
        }
        #endregion
    }
}
