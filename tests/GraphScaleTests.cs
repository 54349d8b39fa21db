using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor.Tests
{
    /// <summary>
    /// The graph's scale (Scaler): its time limits, their automatic switches and the time ticks
    /// that the grid and the time axis are drawn from. The graph pane is 500 pixels wide.
    /// </summary>
    public class GraphScaleTests
    {
        [Fact]
        public void WithNoOneListening_TheTimeScaleTakesNewLimitsAndItsAutomaticSwitches()
        {
            using (Panel pane = new Panel())
            {
                pane.Size = new Size(500, 300);
                Scaler scale = new Scaler(pane);

                scale.TimeMaxAuto = false;
                scale.TimeMinAuto = false;
                scale.TimeMax = new Time(0.002);
                scale.TimeMin = new Time(0.001);
                // Limits 1 ms to 2 ms across 500 px put 1.5 ms halfway, at x = 250.
                Assert.Equal(250, scale.timeToX(new Time(0.0015)));
                scale.SetTimeMinMax(new Time(0), new Time(0.004));
                // Limits 0 to 4 ms across 500 px put 1 ms at a quarter, x = 125; setting both
                // limits leaves the automatic switches off.
                Assert.Equal(125, scale.timeToX(new Time(0.001)));
                Assert.False(scale.TimeMaxAuto || scale.TimeMinAuto);
            }
        }

        [Fact]
        public void AnAutomaticMaximumRecomputesTheTimeTicks()
        {
            using (Panel pane = new Panel())
            {
                pane.Size = new Size(500, 300);
                Scaler scale = new Scaler(pane);
                // A fresh scale starts with a 0.2 ms major delta.
                Assert.Equal(2e-4, scale.MajorTimeDelta, 12);

                // A pattern that ends at 4.5 ms: the scale runs to 5.5 ms, a grid line each ms,
                // an axis tick each 0.2 ms.
                scale.setMaxTime(new Time(0.0045));
                Assert.Equal(0.0055, scale.TimeMax.T, 12);
                Assert.Equal(1e-3, scale.MajorTimeDelta, 12);
                // MinorTimeTick is in pixels: 0.2 ms of a 5.5 ms span over 500 px, 2e-4 / 0.0055 *
                // 500 ≈ 18.18.
                Assert.Equal(2e-4 / 0.0055 * 500, scale.MinorTimeTick, 3);
            }
        }
    }
}
