/*
 * Draws the horizontal time axis and vertical level axis of a waveform editor from a shared
 * Scaler, and keeps a pair of AxisTextBoxes on each axis in step with that Scaler's range. A range
 * edit flows this way: AxisTextBox.OnValidating parses and clamps the text, the panel's Validating
 * handler keeps min below max, and the Validated handler writes the Scaler and turns its
 * auto-range off. scaleChanged then recomputes ticks and redraws, and drawAxis ends by copying the
 * Scaler's range back into the boxes. The file also defines resolution-rounding arithmetic on
 * doubles, a fixed port name/number table, and several message-carrying exception types.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Agilent.B1500.GuiModels.GuiInterface.PropertyHolders;
using Agilent.B1500.GuiModels.GuiInterface.Applications;
using Agilent.B1500.DataModels.InterOp;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
    #region extend exception

    /// <summary>
    /// Application exception that carries, besides the message, the integer index given to its
    /// constructor, readable and writable through WrongIndex.
    /// </summary>
    public class ExceptionNoMatchWavePatternInWavePatternList : ApplicationException
    {
        private int wrongIndex;

        /// <summary>
        ///  wrongIndex.
        /// </summary>
        public int WrongIndex
        {
            get { return wrongIndex;  }
            set { wrongIndex = value; }
        }

        public ExceptionNoMatchWavePatternInWavePatternList(string msg, int index)
            : base(msg)
        {
            wrongIndex = index;
        }


    }
  
    /// <summary>
    /// Message-only ApplicationException; this and the four types after it add nothing beyond the
    /// constructor text, so handlers tell them apart only by type.
    /// </summary>
    public class ExceptionNotExistedSelectedWavePattern : ApplicationException
    {
        public ExceptionNotExistedSelectedWavePattern(string msg) : base(msg) {}
    }

    public class ExceptionSamePortsExistInWorkset : ApplicationException
    {
        public ExceptionSamePortsExistInWorkset(string msg) : base(msg) { }
    }

    public class ExceptionSaveFtpError : ApplicationException
    {
        public ExceptionSaveFtpError(string msg) : base(msg) { }
    }

    public class ExceptionOverAbsMaxVoltage : ApplicationException
    {
        public ExceptionOverAbsMaxVoltage(string msg) : base(msg) { }
    }

    public class ExceptionTimeLimitError : ApplicationException
    {
        public ExceptionTimeLimitError(string msg) : base(msg) { }
    }

    #endregion


    #region AxisPanel class for AWG Editor
    /// <summary>
    /// Wraps a Control rather than deriving from one. Each subclass hooks the control's Paint and
    /// Resize, supplies tickIterator and tickLabelFormat, and implements updateTextBox; drawAxis is
    /// the shared drawing loop.
    /// </summary>
    abstract class AxisPanel
    {
        /// <summary>
        /// The wrapped control; Location and Size forward to it, and all drawing uses its width,
        /// height and font.
        /// </summary>
        protected Control panel;
        /// <summary>
        /// Supplies tick spacing, offsets and the axis range; each subclass subscribes to its
        /// change event and writes its Min/Max when a box is edited.
        /// </summary>
        protected Scaler scale;
        /// <summary>
        /// Copied once from the scale's maximum in the subclass constructor.
        /// </summary>
        protected double scaleMax;
        /// <summary>
        /// Used both to draw tick labels and, through the iterator, to measure them, so measured
        /// and drawn sizes agree.
        /// </summary>
        protected StringFormat tickLabelFormat;
        protected string valueFormat;
        /// <summary>
        /// The two range boxes laid over the axis; drawAxis hides tick labels that sit under them
        /// and rewrites their values through updateTextBox.
        /// </summary>
        protected AxisTextBox minTextBox;
        protected AxisTextBox maxTextBox;

        /// <summary>
        /// initialize places the iterator on the first tick, each tick is drawn from tickBegin to
        /// tickEnd, and next advances and returns false once past the panel edge. labelValue and
        /// labelLoc are only called on major ticks.
        /// </summary>
        protected interface ITickIterator
        {
            PointF tickBegin();
            PointF tickEnd();
            double labelValue();
            PointF labelLoc();
            bool majorTick();
            void initialize();
            bool next();
        }

        /// <summary>
        /// Set by each subclass constructor; drawAxis dereferences it, so it must exist before the
        /// first paint.
        /// </summary>
        protected ITickIterator tickIterator;

        public Point Location
        {
            get { return this.panel.Location; }
            set { this.panel.Location = value; }
        }

        public Size Size
        {
            get { return this.panel.Size; }
            set { this.panel.Size = value; }
        }

        public AxisPanel(Control panel, Scaler scale, AxisTextBox minTextBox, AxisTextBox maxTextBox)
        {
            this.panel = panel;
            this.scale = scale;
            this.minTextBox = minTextBox;
            this.maxTextBox = maxTextBox;
        }


        /// <summary>
        /// Gives 10 raised to a multiple of 3 from v's magnitude. For 2500: log10 is 3.40, minus 1
        /// gives 2.40, ceiling 3, 3/3 floored is 1, so 1000. Exactly 1000 gives ceiling 2, floor of
        /// 2/3 is 0, so 1. Zero returns 1, and the result is rounded to three decimal places.
        /// </summary>
        protected double engScale(double v)
        {
            if (v == 0) return 1.0;
            int sign = Math.Sign(v);
            double exponent = Math.Floor(Math.Ceiling(Math.Log10(Math.Abs(v)) - 1) / 3) * 3;
            return Math.Round(Math.Pow(10, exponent), 3);
        }

        /// <summary>
        /// Draws a 2-pixel line at y=1 across the panel, then one line per tick and a label on each
        /// major tick. Labels that would collide with the range boxes are shifted or dropped. The
        /// boxes are refreshed at the end.
        /// </summary>
        public void drawAxis(Graphics g)
        {
            Pen p = (Pen)Pens.Black.Clone();
            p.Width = 2.0f;
            g.DrawLine(p, 0, 1, panel.Width, 1);
            p.Width = 1.0f;


            // Layout stays suspended while ticks are drawn and while updateTextBox rewrites the
            // boxes, and resumes at the end.
            panel.SuspendLayout();

            // do-while form: the first tick after initialize is always drawn, even when it already
            // lies past the edge.
            tickIterator.initialize();
            do
            {
                g.DrawLine(p, tickIterator.tickBegin(), tickIterator.tickEnd());
                if (tickIterator.majorTick())
                {
                    double labelVal = tickIterator.labelValue();
                    PointF labelLoc = tickIterator.labelLoc();

                    // Only vertical extents are compared: the label's top and its top plus one
                    // font height against each box's top and bottom.
                    int topLabel = (int)labelLoc.Y;
                    int bottomLabel = topLabel + panel.Font.Height;
                    int topMinTextBox; topMinTextBox = this.minTextBox.Location.Y;
                    int bottomMinTextBox = topMinTextBox + this.minTextBox.Height;
                    int topMaxTextBox; topMaxTextBox = this.maxTextBox.Location.Y;
                    int bottomMaxTextBox = topMaxTextBox + this.maxTextBox.Height;


                    // Label straddles the top of the min box, so it is moved up by the overlap.
                    // Example: top 95 and font height 13 give bottom 108; with box top 100 it
                    // moves up 8, to 87.
                    if (topLabel < topMinTextBox && bottomLabel > topMinTextBox)
                    {
                        labelLoc.Y -= bottomLabel - topMinTextBox;
                    }

                    // Label straddles the bottom of the max box, so it is moved down until its top
                    // meets that bottom.
                    if (topLabel < bottomMaxTextBox && bottomLabel > bottomMaxTextBox)
                    {
                        labelLoc.Y += bottomMaxTextBox - topLabel;
                    }

                    // The visibility test uses the unshifted span. A label is drawn unless it lies
                    // wholly within the min box's vertical span or wholly within the max box's.
                    if (topLabel < topMinTextBox || bottomLabel > bottomMinTextBox)
                    {
                        if (topLabel < topMaxTextBox || bottomLabel > bottomMaxTextBox)
                        {
                            g.DrawString(labelVal.ToString(valueFormat), panel.Font, Brushes.Black, labelLoc, tickLabelFormat);
                        }
                    }
                }
            } while (tickIterator.next());
            p.Dispose();

            // Runs after every draw so the boxes show ranges the scale may have auto-set. Because
            // the Value setter records Before, this also resets what the Validating handlers fall
            // back to.
            this.updateTextBox();

            panel.ResumeLayout();
        }

        protected abstract void updateTextBox();

    }

    /// <summary>
    /// Horizontal time axis. Ticks hang down from the top edge, the caption is centred at the
    /// bottom, the panel redraws on timeScaleChanged, and both boxes clamp to 0 through 100.
    /// </summary>
    class TimeAxisPanel : AxisPanel
    {
        /// <summary>
        /// Walks left to right from x = TimeOrigOffset in steps of MinorTimeTick pixels, counting
        /// ticks from MinorTimeOrigOffset.
        /// </summary>
        private class TimeTickIterator : ITickIterator
        {
            private Control panel;
            private Scaler scale;
            /// <summary>
            /// Running minor-tick count used for the major test and the label value; d is the
            /// current x in pixels.
            /// </summary>
            private int cnt;
            private float d;
            /// <summary>
            /// Default format, replaced when the three-argument constructor is used.
            /// </summary>
            private StringFormat sf = new StringFormat();

            public TimeTickIterator(Control panel, Scaler scale)
            {
                this.panel = panel;
                this.scale = scale;

                // Reads the scale immediately, so the scale's tick values must already be set when
                // the iterator is built.
                initialize();
            }

            public TimeTickIterator(Control panel, Scaler scale, StringFormat sf)
                : this(panel, scale)
            {
                this.sf = sf;
            }

            public bool majorTick()
            {
                // Major every MajorTimeInterval ticks, shifted by MajorTimeIntervalOffset. With
                // interval 5 and offset 2, counts 2, 7 and 12 are major.
                return (cnt - scale.MajorTimeIntervalOffset) % scale.MajorTimeInterval == 0;
            }

            public PointF tickBegin()
            {
                return new PointF(d, 0);
            }

            /// <summary>
            /// Major ticks are 10 pixels long and minor ticks 3, measured down from the top edge.
            /// </summary>
            public PointF tickEnd()
            {
                if (majorTick())
                {
                    return new PointF(d, 10);
                }
                else
                {
                    return new PointF(d, 3);
                }
            }

            public double labelValue()
            {
                // Integer division of cnt by the interval picks the major step. With orig 0, delta
                // 0.5, interval 5 and cnt 10: 0 + 0.5 * 2 = 1.0.
                return scale.MajorTimeOrig + scale.MajorTimeDelta * (cnt / scale.MajorTimeInterval);
            }

            /// <summary>
            /// Labels are centred on the tick and start 10 pixels down. If the left half would
            /// cross x=0, the label shifts right by half its width. Example: d=4 and width 20 give
            /// 4-10&lt;0, so x=14 and the label spans 4 to 24.
            /// </summary>
            public PointF labelLoc()
            {
                Graphics g = panel.CreateGraphics();
                SizeF size = g.MeasureString(labelValue().ToString(), panel.Font, 1000, sf);
                g.Dispose();
                if (d - size.Width / 2 > 0)
                {
                    return new PointF(d, 10);
                }
                else
                {
                    return new PointF(d + size.Width / 2, 10);
                }
            }


            public void initialize()
            {
                d = scale.TimeOrigOffset;
                cnt = scale.MinorTimeOrigOffset;
            }

            public bool next()
            {
                // Returns true while d <= Width, so a tick exactly on the right edge is still
                // drawn.
                d += scale.MinorTimeTick;
                cnt++;
                return d <= panel.Width;
            }
        }

        private Label label;

        /// <summary>
        /// Hooks paint and resize on the axis and its caption, centres the caption at the bottom,
        /// builds the label format and iterator, subscribes to the scale, and configures both
        /// boxes.
        /// </summary>
        public TimeAxisPanel(Control panel, Scaler scale, Label label, AxisTextBox minTextBox, AxisTextBox maxTextBox)
            : base(panel, scale, minTextBox, maxTextBox)
        {
            scaleMax = scale.TimeMax.T;
            this.label = label;

            valueFormat = "G";

            panel.Paint += new PaintEventHandler(paint);
            panel.Resize += new EventHandler(resize);

            label.Paint += new PaintEventHandler(label_paint);
            // Bottom-centre placement. Panel 400x50 with a 60x20 label gives (170, 30).
            label.Location = new Point(panel.Width / 2 - label.Width / 2, panel.Height - label.Height);

            this.tickLabelFormat = new StringFormat();
            this.tickLabelFormat.Alignment = StringAlignment.Center;
            this.tickLabelFormat.LineAlignment = StringAlignment.Near;
            tickIterator = new TimeTickIterator(panel, scale, this.tickLabelFormat);
            scale.timeScaleChanged += new Scaler.TimeScaleChangedHandler(scaleChanged);

            // Both boxes clamp to 0 through 100. The Validating handlers keep min below max; the
            // Validated handlers push the value into the scale.
            this.minTextBox.MinValue = 0;
            this.minTextBox.MaxValue = 100;
            this.minTextBox.ValueFormat = "G";
            this.minTextBox.Validating += new System.ComponentModel.CancelEventHandler(MinTextBox_Validating);
            this.minTextBox.Validated += new EventHandler(minTextBox_Validated);
            this.maxTextBox.MinValue = 0;
            this.maxTextBox.MaxValue = 100;
            this.maxTextBox.ValueFormat = "G";
            this.maxTextBox.Validating += new System.ComponentModel.CancelEventHandler(MaxTextBox_Validating);
            this.maxTextBox.Validated += new EventHandler(maxTextBox_Validated);
        }

        /// <summary>
        /// Rebinds to another Scaler. The same instance returns early, which avoids subscribing
        /// twice. Otherwise the old handler is removed (delegates match by target and method, so a
        /// new delegate instance works) and the iterator is rebuilt on the new scale.
        /// </summary>
        public void InitializeScale(Scaler scale)
        {
            if (((object)this.scale == (object)scale))
            {
                return;
            }

            if (this.scale != null)
            {
                this.scale.timeScaleChanged -= new Scaler.TimeScaleChangedHandler(scaleChanged);
            }

            this.scale = scale;
            this.scale.timeScaleChanged += new Scaler.TimeScaleChangedHandler(scaleChanged);
            tickIterator = new TimeTickIterator(panel, scale, this.tickLabelFormat);
        }

        /// <summary>
        /// Zero-width panels are skipped. A 4-pixel line is drawn along the top edge before the
        /// ticks.
        /// </summary>
        private void paint(object sender, PaintEventArgs e)
        {
            if (panel.Width <= 0)
            {
                return;
            }
            Graphics g = e.Graphics;
            Pen p = (Pen)Pens.Black.Clone();
            p.Width = 4.0f;
            g.DrawLine(p, new Point(0, 0), new Point(panel.Width, 0));
            p.Dispose();

            drawAxis(g);
        }

        /// <summary>
        /// Sets caption text, font and alignment on every paint. The new Font is disposed only if
        /// the label did not keep that same object.
        /// </summary>
        private void label_paint(object sender, PaintEventArgs e)
        {
            label.Text = "Time(s)";
            Font font = new Font("Tahoma", 10, FontStyle.Bold);
            label.Font = font;
            if (label.Font != font)
            {
                font.Dispose();
            }
            label.TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Only recentres the caption; ticks are not recomputed on resize here.
        /// </summary>
        private void resize(object sender, EventArgs e)
        {
            if (panel.Width <= 0)
            {
                return;
            }

            label.Location = new Point(panel.Width / 2 - label.Width / 2, panel.Height - label.Height);
        }

        /// <summary>
        /// Recomputes time ticks on the scale and queues a repaint; skipped while the panel has
        /// zero width.
        /// </summary>
        public void Refresh()
        {
            if (panel.Width == 0)
            {
                return;
            }

            scale.recomputeTimeTicks();
            panel.Invalidate();
        }

        /// <summary>
        /// Besides queueing a repaint through Refresh, it draws at once on a Graphics from
        /// CreateGraphics, which also runs updateTextBox.
        /// </summary>
        private void scaleChanged()
        {
            Refresh();
            if (panel.Width > 0)
            {
                using (Graphics g = panel.CreateGraphics())
                {
                    drawAxis(g);
                }
            }
        }

        /// <summary>
        /// Runs after AxisTextBox.OnValidating has parsed and clamped the text. The value is
        /// rebuilt through Time and its T. If it is not below the max box, the value from before
        /// this edit is restored. Example: max 10, typing 12 brings back the earlier min.
        /// </summary>
        private void MinTextBox_Validating(object sender, CancelEventArgs e)
        {
            double v = (new Time(this.minTextBox.Value)).T;
            if (v >= maxTextBox.Value)
            {
                v = minTextBox.Before;
            }
            this.minTextBox.Value = v;
        }

        /// <summary>
        /// Mirror of the min check: the max must stay strictly above the min box's value, or the
        /// earlier max is restored.
        /// </summary>
        private void MaxTextBox_Validating(object sender, CancelEventArgs e)
        {
            double v = (new Time(this.maxTextBox.Value)).T;
            if (v <= minTextBox.Value)
            {
                v = maxTextBox.Before;
            }
            this.maxTextBox.Value = v;
        }

        /// <summary>
        /// Acts only when the value differs from the scale's. Auto-min is switched off before
        /// storing, then the axis is redrawn.
        /// </summary>
        private void minTextBox_Validated(object sender, EventArgs e)
        {
            Time t = new Time(this.minTextBox.Value);
            if (t.Value != scale.TimeMin.Value)
            {
                scale.TimeMinAuto = false;
                scale.TimeMin = t;
                scaleChanged();
            }
        }

        private void maxTextBox_Validated(object sender, EventArgs e)
        {
            Time t = new Time(this.maxTextBox.Value);
            if (t.Value != scale.TimeMax.Value)
            {
                scale.TimeMaxAuto = false;
                scale.TimeMax = t;
                scaleChanged();
            }
        }

        /// <summary>
        /// Copies the scale's range into both boxes; each assignment clamps to the box range and
        /// updates Before.
        /// </summary>
        protected override void updateTextBox()
        {
            this.minTextBox.Value = this.scale.TimeMin.Value;
            this.maxTextBox.Value = this.scale.TimeMax.Value;
        }
    }

    /// <summary>
    /// Vertical level axis. Ticks point left from the right edge, a rotated caption panel sits at
    /// the left, the panel redraws on levelScaleChanged, and both boxes clamp to -50 through 50.
    /// </summary>
    class LevelAxisPanel : AxisPanel
    {
        /// <summary>
        /// Walks upward from y = LevelOrigOffset in steps of MinorLevelTick pixels until it passes
        /// above the top edge.
        /// </summary>
        private class LevelTickIterator : ITickIterator
        {
            private Control panel;
            private Scaler scale;
            private int cnt;
            private float d;
            /// <summary>
            /// Smallest and largest major tick counts found by the pre-scan in initialize.
            /// </summary>
            private int minMajorCnt;
            private int maxMajorCnt;
            private StringFormat sf = new StringFormat();

            public LevelTickIterator(Control panel, Scaler scale)
            {
                this.panel = panel;
                this.scale = scale;

                initialize();
            }

            public LevelTickIterator(Control panel, Scaler scale, StringFormat sf)
                : this(panel, scale)
            {
                this.sf = sf;
            }

            public bool majorTick()
            {
                // Major every MajorLevelInterval ticks, with no phase offset, unlike the time
                // iterator.
                return cnt % scale.MajorLevelInterval == 0;
            }

            /// <summary>
            /// Ticks start on the right edge and run left: 10 pixels for major ticks, 4 for minor.
            /// </summary>
            public PointF tickBegin()
            {
                return new PointF(panel.Width, d);
            }

            public PointF tickEnd()
            {
                if (majorTick())
                {
                    return new PointF(panel.Width - 10, d);
                }
                else
                {
                    return new PointF(panel.Width - 4, d);
                }
            }

            /// <summary>
            /// With orig 0, delta 0.5, interval 2 and cnt 4: 0 + 0.5 * (4/2) = 1.0.
            /// </summary>
            public double labelValue()
            {
                return scale.MajorLevelOrig + scale.MajorLevelDelta * (cnt / scale.MajorLevelInterval);
            }


            /// <summary>
            /// Measures a fixed formatted reference value rather than the actual label, so every
            /// label gets the same box. The x position puts a centred label's right edge 3 pixels
            /// left of the axis. The label is vertically centred on the tick unless its lower half
            /// would pass the bottom; then it sits wholly above. Example: height 300, label 14,
            /// d=295 gives y=281.
            /// </summary>
            public PointF labelLoc()
            {
                Graphics g = panel.CreateGraphics();
                SizeF size = g.MeasureString(Voltage.VOLTAGE_RESOLUTION.L.ToString("0.0000"), panel.Font, 1000, sf);
                g.Dispose();
                if (d + size.Height / 2 < panel.Height)
                {
                    return new PointF(panel.Width - size.Width / 2 - 3, d - size.Height / 2);
                }
                else
                {
                    return new PointF(panel.Width - size.Width / 2 - 3, d - size.Height);
                }
            }

            /// <summary>
            /// After resetting, pre-scans every tick position from the start up to y=0 with the
            /// same step as next. Since the count only rises, min gets the first major count and
            /// max the last; with no major tick they stay Int32.MaxValue and Int32.MinValue.
            /// </summary>
            public void initialize()
            {
                d = scale.LevelOrigOffset;
                cnt = scale.MinorLevelOrigOffset;

                minMajorCnt = Int32.MaxValue;
                maxMajorCnt = Int32.MinValue;

                float f = d;
                int c = cnt;
                while (f >= 0)
                {
                    if (c % scale.MajorLevelInterval == 0)
                    {
                        if (minMajorCnt > c)
                        {
                            minMajorCnt = c;
                        }

                        if (maxMajorCnt < c)
                        {
                            maxMajorCnt = c;
                        }
                    }
                    f -= scale.MinorLevelTick;
                    c++;
                }
            }

            public bool next()
            {
                // y decreases as the level rises; returns true while d >= 0, so a tick at the top
                // edge is drawn.
                d -= scale.MinorLevelTick;
                cnt++;
                return d >= 0;
            }
        }

        private Panel label;
        /// <summary>
        /// Typed reference to the same control the base class holds as panel.
        /// </summary>
        private WavePatternLevelAxis levelPanel;

        /// <summary>
        /// Hooks paint and resize, centres the caption vertically on the left, builds the label
        /// format and iterator, subscribes to the scale, and configures both boxes.
        /// </summary>
        public LevelAxisPanel(WavePatternLevelAxis panel, Scaler scale, Panel label, AxisTextBox minTextBox, AxisTextBox maxTextBox)
            : base(panel, scale, minTextBox, maxTextBox)
        {
            this.levelPanel = panel;
            this.label = label;

            valueFormat = "G";

            scaleMax = scale.LevelMax.L;

            panel.Paint += new PaintEventHandler(paint);
            panel.Resize += new EventHandler(resize);

            label.Paint += new PaintEventHandler(label_paint);
            label.Location = new Point(0, panel.Height / 2 - label.Height / 2);

            this.tickLabelFormat = new StringFormat();
            this.tickLabelFormat.Alignment = StringAlignment.Center;
            this.tickLabelFormat.LineAlignment = StringAlignment.Near;
            tickIterator = new LevelTickIterator(panel, scale, this.tickLabelFormat);
            scale.levelScaleChanged += new Scaler.LevelScaleChangedHandler(scaleChanged);

            // Both boxes clamp to -50 through 50.
            this.minTextBox.MinValue = -50;
            this.minTextBox.MaxValue = 50; 
            this.minTextBox.ValueFormat = "G";
            this.minTextBox.Validating += new System.ComponentModel.CancelEventHandler(MinTextBox_Validating);
            this.minTextBox.Validated += new EventHandler(minTextBox_Validated);
            this.maxTextBox.MinValue = -50;
            this.maxTextBox.MaxValue = 50;
            this.maxTextBox.ValueFormat = "G";
            this.maxTextBox.Validating += new System.ComponentModel.CancelEventHandler(MaxTextBox_Validating);
            this.maxTextBox.Validated += new EventHandler(maxTextBox_Validated);
        }
        /// <summary>
        /// A 4-pixel line along the right edge marks the axis before the ticks are drawn.
        /// </summary>
        private void paint(object sender, PaintEventArgs e)
        {
            if (panel.Width <= 0)
            {
                return;
            }

            Graphics g = e.Graphics;
            Pen p = (Pen)Pens.Black.Clone();
            p.Width = 4.0f;
            g.DrawLine(p, new Point(panel.Width, 0), new Point(panel.Width, panel.Height));
            p.Dispose();
            drawAxis(g);
        }
        /// <summary>
        /// Vertical-direction text rotated 180 degrees about the panel centre reads bottom to top.
        /// Font, matrix and format are created and disposed on each paint.
        /// </summary>
        private void label_paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            RectangleF rect = label.ClientRectangle;

            StringFormat stringFormat = new StringFormat(StringFormatFlags.DirectionVertical);
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            Matrix matrix = new Matrix();
            matrix.RotateAt(180, new PointF(rect.Width / 2, rect.Height / 2));
            g.Transform = matrix;

            Font font = new Font("Tahoma", 10, FontStyle.Bold);
            g.DrawString("Amplitude(V)", font, System.Drawing.SystemBrushes.ControlText, rect, stringFormat);
            font.Dispose();
            matrix.Dispose();
            stringFormat.Dispose();
        }

        /// <summary>
        /// Recentres the caption and also recomputes level ticks, unlike the time axis resize.
        /// </summary>
        private void resize(object sender, EventArgs e)
        {
            if (panel.Width <= 0)
            {
                return;
            }

            this.label.Location = new Point(0, this.panel.Height / 2 - label.Height / 2);
            this.Refresh();
        }

        public void Refresh()
        {
            if (panel.Width <= 0)
            {
                return;
            }

            scale.recomputeLevelTicks();
            panel.Invalidate();
        }
        /// <summary>
        /// Queues a repaint through Refresh and also draws at once via CreateGraphics, which runs
        /// updateTextBox.
        /// </summary>
        private void scaleChanged()
        {
            Refresh();
            if (panel.Width > 0)
            {
                using (Graphics g = panel.CreateGraphics())
                {
                    drawAxis(g);
                }
            }
        }
        /// <summary>
        /// Value rebuilt through Voltage and its L. If it is not below the max box, the value from
        /// before this edit is restored.
        /// </summary>
        private void MinTextBox_Validating(object sender, CancelEventArgs e)
        {
            double v = (new Voltage(minTextBox.Value)).L;
            if (v >= maxTextBox.Value)
            {
                v = minTextBox.Before;
            }
            minTextBox.Value = v;
        }

        private void MaxTextBox_Validating(object sender, CancelEventArgs e)
        {
            double v = (new Voltage(maxTextBox.Value)).L;
            if (v <= minTextBox.Value)
            {
                v = maxTextBox.Before;
            }
            maxTextBox.Value = v;
        }
        /// <summary>
        /// Stores the new minimum first and then switches auto-min off, before redrawing.
        /// </summary>
        private void minTextBox_Validated(object sender, EventArgs e)
        {
            Voltage v = new Voltage(this.minTextBox.Value);
            if (v.Value != scale.LevelMin.Value)
            {
                scale.LevelMin = v;
                scale.LevelMinAuto = false;
                scaleChanged();
            }
        }
        private void maxTextBox_Validated(object sender, EventArgs e)
        {
            Voltage v = new Voltage(this.maxTextBox.Value);
            if (v.Value != scale.LevelMax.Value)
            {
                scale.LevelMax = v;
                scale.LevelMaxAuto = false;
                scaleChanged();
            }
        }

        /// <summary>
        /// Pushes the scale's level range back into both boxes after each draw.
        /// </summary>
        protected override void updateTextBox()
        {
            this.minTextBox.Value = this.scale.LevelMin.Value;
            this.maxTextBox.Value = this.scale.LevelMax.Value;
        }
    }

    /// <summary>
    /// TextBox holding a clamped double. Text is always rewritten from the value, and the value
    /// just replaced stays available as Before.
    /// </summary>
    public class AxisTextBox : TextBox
    {
        private double value;
        private double before;
        private double minValue;
        private double maxValue;
        private string valueFormat;

        /// <summary>
        /// Records the old value as Before, clamps to [MinValue, MaxValue] and rewrites Text.
        /// Example: range 0 to 100, setting 150 stores 100. Changing MinValue or MaxValue later
        /// does not re-clamp the stored value.
        /// </summary>
        public double Value
        {
            get { return this.value; }
            set
            {
                before = this.value;
                if (value < this.minValue)
                {
                    this.value = this.minValue;
                }
                else if (value > this.maxValue)
                {
                    this.value = this.maxValue;
                }
                else
                {
                    this.value = value;
                }

                this.Text = this.value.ToString(this.valueFormat);
            }
        }

        public double Before
        {
            get { return before; }
        }

        public double MinValue
        {
            get { return this.minValue; }
            set { this.minValue = value; }
        }

        public double MaxValue
        {
            get { return this.maxValue; }
            set { this.maxValue = value; }
        }

        public string ValueFormat
        {
            get { return this.valueFormat; }
            set { this.valueFormat = value; }
        }

        /// <summary>
        /// Starts unbounded over the full double range; Text is untouched until the first Value
        /// assignment.
        /// </summary>
        public AxisTextBox()
        {
            this.value = 0;
            this.before = 0;
            this.minValue = Double.MinValue;
            this.maxValue = Double.MaxValue;
            this.valueFormat = "G";
        }

        /// <summary>
        /// Enter moves focus with SelectNextControl, whose forward flag is true only while Shift is
        /// held. Leaving the box triggers validation. FindForm must find a hosting form.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                FindForm().SelectNextControl(this, (Control.ModifierKeys == Keys.Shift), true, true, true);
            }
            base.OnKeyDown (e);
        }
    

        /// <summary>
        /// Parses with the current culture. A parse failure cancels, keeping focus, and returns
        /// before the base call, so subscribed Validating handlers do not run. On success the value
        /// is clamped first, so subscribers see the clamped value and the prior Before.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            double tmp;
            try
            {
                tmp = Double.Parse(this.Text);
            }
            catch (Exception)
            {
                e.Cancel = true;
                return;
            }
            this.Value = tmp;

            base.OnValidating(e);
        }

    }

    #endregion


    #region double class for AWG Editor
    /// <summary>
    /// double형 값을 조정하는 클래스
    /// </summary>
    public class DoubleConverter
    {
        /// <summary>
        /// Step that values snap to when compared or combined; 0 turns rounding off. value itself
        /// is stored unrounded.
        /// </summary>
        protected double resolution;
        protected double value;

        public double Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// A negative resolution throws ArgumentOutOfRangeException; zero keeps the raw value.
        /// </summary>
        public DoubleConverter(double value, double resolution)
        {
            if (resolution < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.resolution = resolution;
            this.value = value;
        }

        public DoubleConverter(double value)
        {
            this.resolution = 0;
            this.value = value;
        }


        /// <summary>
        /// The setter does not check the sign, but Round throws on a negative resolution, so the
        /// next comparison or arithmetic would throw.
        /// </summary>
        public double Resolution
        {
            get { return this.resolution; }
            set { this.resolution = value; }
        }

        public double Round(double val)
        {
            return Round(val, this.resolution);
        }

        public double Round()
        {
            return Round(this.value, this.resolution);
        }

        /// <summary>
        /// Snaps to the nearest multiple of resolution: IEEERemainder rounds the quotient to
        /// nearest (ties to even) and subtracting the remainder leaves that multiple. 1.23 at 0.1
        /// gives 1.2 and 1.27 gives 1.3, up to binary error. Zero, zero resolution, infinity and
        /// NaN come back unchanged.
        /// </summary>
        public static double Round(double val, double resolution)
        {
            if (resolution < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            double ret = val;
            if (val != 0 && resolution != 0 && !Double.IsInfinity(val) && !Double.IsNaN(val))
            {
                double remainder = Math.IEEERemainder(val, resolution);
                ret = val - remainder;
            }

            return ret;
        }

        /// <summary>
        /// Keeps the operand's resolution; the raw value is made positive, not rounded.
        /// </summary>
        public static DoubleConverter Abs(DoubleConverter a)
        {
            return new DoubleConverter(Math.Abs(a.value), a.Resolution);
        }

        /// <summary>
        /// Each side is rounded with its own resolution; a difference below Double.Epsilon means
        /// equal. null gives false, and any other type makes the cast throw InvalidCastException.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null)
            {
                return false;
            }
            DoubleConverter d = (DoubleConverter)o;
            if (Math.Abs(this.Round() - d.Round()) < Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes the rounded value, so instances equal under Equals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Round().GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise it compares rounded values as Equals
        /// does.
        /// </summary>
        public static bool operator ==(DoubleConverter op1, DoubleConverter op2)
        {
            if ((object)op1 == null || (object)op2 == null)
            {
                return (object)op1 == (object)op2;
            }
            if (Math.Abs(op1.Round() - op2.Round()) < Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The double is rounded with the converter's resolution. With resolution 0.1, 1.23 == 1.18
        /// is true, since both snap to 1.2.
        /// </summary>
        public static bool operator ==(DoubleConverter op1, double op2)
        {
            DoubleConverter op = new DoubleConverter(op2, op1.Resolution);
            if (Math.Abs(op1.Round() - op.Round()) < Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator ==(double op1, DoubleConverter op2)
        {
            DoubleConverter op = new DoubleConverter(op1, op2.Resolution);
            if (Math.Abs(op.Round() - op2.Round()) < Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Exact negation of the matching == overload, including the null handling.
        /// </summary>
        public static bool operator !=(DoubleConverter op1, DoubleConverter op2)
        {
            if ((object)op1 == null || (object)op2 == null)
            {
                return (object)op1 != (object)op2;
            }
            if (Math.Abs(op1.Round() - op2.Round()) >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(DoubleConverter op1, double op2)
        {
            DoubleConverter op = new DoubleConverter(op2, op1.Resolution);
            if (Math.Abs(op1.Round() - op.Round()) >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(double op1, DoubleConverter op2)
        {
            DoubleConverter op = new DoubleConverter(op1, op2.Resolution);
            if (Math.Abs(op.Round() - op2.Round()) >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// False when the rounded values are equal; otherwise true only when the rounded left
        /// exceeds the rounded right.
        /// </summary>
        public static bool operator >(DoubleConverter op1, DoubleConverter op2)
        {
            if (Math.Abs(op1.Round() - op2.Round()) < Double.Epsilon)
            {
                return false;
            }
            else if (op1.Round() - op2.Round() >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator >(DoubleConverter op1, double op2)
        {
            DoubleConverter op = new DoubleConverter(op2, op1.Resolution);
            if (Math.Abs(op1.Round() - op.Round()) < Double.Epsilon)
            {
                return false;
            }
            else if (op1.Round() - op.Round() >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator >(double op1, DoubleConverter op2)
        {
            DoubleConverter op = new DoubleConverter(op1, op2.Resolution);
            if (Math.Abs(op.Round() - op2.Round()) < Double.Epsilon)
            {
                return false;
            }
            else if (op.Round() - op2.Round() >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With equality excluded first, a difference not above Double.Epsilon means the left is
        /// smaller.
        /// </summary>
        public static bool operator <(DoubleConverter op1, DoubleConverter op2)
        {
            if (Math.Abs(op1.Round() - op2.Round()) < Double.Epsilon)
            {
                return false;
            }
            else if (op1.Round() - op2.Round() <= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool operator <(DoubleConverter op1, double op2)
        {
            DoubleConverter op = new DoubleConverter(op2, op1.Resolution);
            if (Math.Abs(op1.Round() - op.Round()) < Double.Epsilon)
            {
                return false;
            }
            else if (op1.Round() - op.Round() <= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator <(double op1, DoubleConverter op2)
        {
            DoubleConverter op = new DoubleConverter(op1, op2.Resolution);
            if (Math.Abs(op.Round() - op2.Round()) < Double.Epsilon)
            {
                return false;
            }
            else if (op.Round() - op2.Round() <= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when the rounded values are equal or the left is larger.
        /// </summary>
        public static bool operator >=(DoubleConverter op1, DoubleConverter op2)
        {
            if (Math.Abs(op1.Round() - op2.Round()) < Double.Epsilon)
            {
                return true;
            }
            else if (op1.Round() - op2.Round() >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator >=(DoubleConverter op1, double op2)
        {
            DoubleConverter op = new DoubleConverter(op2, op1.Resolution);
            if (Math.Abs(op1.Round() - op.Round()) < Double.Epsilon)
            {
                return true;
            }
            else if (op1.Round() - op.Round() >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator >=(double op1, DoubleConverter op2)
        {
            DoubleConverter op = new DoubleConverter(op1, op2.Resolution);
            if (Math.Abs(op.Round() - op2.Round()) < Double.Epsilon)
            {
                return true;
            }
            else if (op.Round() - op2.Round() >= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when the rounded values are equal or the left is smaller.
        /// </summary>
        public static bool operator <=(DoubleConverter op1, DoubleConverter op2)
        {
            if (Math.Abs(op1.Round() - op2.Round()) < Double.Epsilon)
            {
                return true;
            }
            else if (op1.Round() - op2.Round() <= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool operator <=(DoubleConverter op1, double op2)
        {
            DoubleConverter op = new DoubleConverter(op2, op1.Resolution);
            if (Math.Abs(op1.Round() - op.Round()) < Double.Epsilon)
            {
                return true;
            }
            else if (op1.Round() - op.Round() <= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator <=(double op1, DoubleConverter op2)
        {
            DoubleConverter op = new DoubleConverter(op1, op2.Resolution);
            if (Math.Abs(op.Round() - op2.Round()) < Double.Epsilon)
            {
                return true;
            }
            else if (op.Round() - op2.Round() <= Double.Epsilon)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Both operands are rounded first. The result takes the left's resolution and stays
        /// unrounded until compared. Example: 1.23 at 0.1 plus 1.27 at 0.01 gives 1.2 + 1.27 = 2.47
        /// at 0.1, which compares as 2.5.
        /// </summary>
        public static DoubleConverter operator +(DoubleConverter op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1.Round() + op2.Round(), op1.Resolution);
        }

        public static DoubleConverter operator -(DoubleConverter op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1.Round() - op2.Round(), op1.Resolution);
        }

        public static DoubleConverter operator *(DoubleConverter op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1.Round() * op2.Round(), op1.Resolution);
        }

        public static DoubleConverter operator /(DoubleConverter op1, DoubleConverter op2)
        {
            // Dividing by a value that rounds to 0 yields infinity or NaN, which Round passes
            // through unchanged.
            return new DoubleConverter(op1.Round() / op2.Round(), op1.Resolution);
        }

        /// <summary>
        /// The plain double operand is used as is; only the converter is rounded.
        /// </summary>
        public static DoubleConverter operator +(DoubleConverter op1, double op2)
        {
            return new DoubleConverter(op1.Round() + op2, op1.Resolution);
        }

        public static DoubleConverter operator -(DoubleConverter op1, double op2)
        {
            return new DoubleConverter(op1.Round() - op2, op1.Resolution);
        }

        public static DoubleConverter operator *(DoubleConverter op1, double op2)
        {
            return new DoubleConverter(op1.Round() * op2, op1.Resolution);
        }

        public static DoubleConverter operator /(DoubleConverter op1, double op2)
        {
            return new DoubleConverter(op1.Round() / op2, op1.Resolution);
        }

        /// <summary>
        /// With the double on the left, the result takes the converter's resolution.
        /// </summary>
        public static DoubleConverter operator +(double op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1 + op2.Round(), op2.Resolution);
        }

        public static DoubleConverter operator -(double op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1 - op2.Round(), op2.Resolution);
        }

        public static DoubleConverter operator *(double op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1 * op2.Round(), op2.Resolution);
        }

        public static DoubleConverter operator /(double op1, DoubleConverter op2)
        {
            return new DoubleConverter(op1 / op2.Round(), op2.Resolution);
        }
    }
    #endregion


    #region PortAddress
    /// <summary>
    /// Immutable pairing of a port name and an integer number, both fixed at construction.
    /// </summary>
    public class PortAddress
    {
        private string name;
        private int address;

        public string Name
        {
            get { return name; }
        }

        public int Address
        {
            get { return address; }
        }

        public PortAddress(string name, int address)
        {
            this.name = name;
            this.address = address;
        }

        /// <summary>
        /// An overload, not an override of object.Equals, so code calling object.Equals still
        /// compares references. A null argument throws NullReferenceException.
        /// </summary>
        public bool Equals(PortAddress pa)
        {
            if (pa.Name == this.Name && pa.Address == this.Address)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Fixed table of 37 name/number pairs built in the constructor; every lookup is a linear scan
    /// in insertion order.
    /// </summary>
    public class PortAddressArray
    {
        private ArrayList array;

        /// <summary>
        /// Indices at or past Count return null; negative indices reach ArrayList, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public PortAddress this[int index]
        {
            get {
                if (index < array.Count)
                {
                    return (PortAddress)array[index];
                }

                return null;
            }
        }

        public int TotalPortNum
        {
            get { return array.Count; }
        }

        /// <summary>
        /// Insertion order sets the indices: the PG entries are 0 to 9, HF 10 to 15, THF 16 to 18,
        /// PSI 19 to 28 and AUX 29 to 36.
        /// </summary>
        public PortAddressArray()
        {
            this.array = new ArrayList();

            array.Add(new PortAddress("PG11", 20281));
            array.Add(new PortAddress("PG12", 20282));
            array.Add(new PortAddress("PG21", 20283));
            array.Add(new PortAddress("PG22", 20284));
            array.Add(new PortAddress("PG31", 20285));
            array.Add(new PortAddress("PG32", 20286));
            array.Add(new PortAddress("PG41", 20287));
            array.Add(new PortAddress("PG42", 20288));
            array.Add(new PortAddress("PG51", 20289));
            array.Add(new PortAddress("PG52", 20290));
            array.Add(new PortAddress("HF1", 20201));
            array.Add(new PortAddress("HF2", 20202));
            array.Add(new PortAddress("HF3", 20203));
            array.Add(new PortAddress("HF4", 20204));
            array.Add(new PortAddress("HF5", 20205));
            array.Add(new PortAddress("HF6", 20206));

            array.Add(new PortAddress("THF1", 20211));
            array.Add(new PortAddress("THF2", 20212));
            array.Add(new PortAddress("THF3", 20213));

            array.Add(new PortAddress("PSI11", 20251));
            array.Add(new PortAddress("PSI12", 20252));
            array.Add(new PortAddress("PSI21", 20253));
            array.Add(new PortAddress("PSI31", 20254));
            array.Add(new PortAddress("PSI41", 20255));
            array.Add(new PortAddress("PSI51", 20256));
            array.Add(new PortAddress("PSI61", 20257));
            array.Add(new PortAddress("PSI62", 20258));
            array.Add(new PortAddress("PSI71", 20259));
            array.Add(new PortAddress("PSI72", 20260));

            array.Add(new PortAddress("AUX1", 20101));
            array.Add(new PortAddress("AUX2", 20102));
            array.Add(new PortAddress("AUX3", 20103));
            array.Add(new PortAddress("AUX4", 20104));
            array.Add(new PortAddress("AUX5", 20105));
            array.Add(new PortAddress("AUX6", 20106));
            array.Add(new PortAddress("AUX7", 20107));
            array.Add(new PortAddress("AUX8", 20108));

        }

        /// <summary>
        /// Ordinal, case-sensitive match on the first equal name. Returns 0 when none matches, and
        /// a null name throws.
        /// </summary>
        public int getPortAddress(string name)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (name.Equals(this[i].Name))
                {
                    return this[i].Address;
                }
            }
            return 0;
        }

        /// <summary>
        /// An index past the table makes the indexer return null, so reading Name throws
        /// NullReferenceException.
        /// </summary>
        public string getPortNameByIndex(int index)
        {
            return this[index].Name; 
        }

        /// <summary>
        /// Returns the name of the first entry with that number, or null when none matches.
        /// </summary>
        public string getPortNameByPortAddres(int address)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (address.Equals(this[i].Address))
                {
                    return this[i].Name;
                }
            }
            return null;
        }
    }
    #endregion

}
