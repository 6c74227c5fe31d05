/*
 * ScaleManager works out a tick interval and the scale bounds for a gauge from a minimum and
 * maximum. Each test builds one, optionally sets the bounds and interval, calls Calculate and
 * reads the results back.
 */
using Visifire.Gauges;
using Xunit;

namespace Tests.VisifireGauges
{
    public class ScaleManagerTests
    {
        /// <summary>
        /// Assigning ScaleMinimumValue and ScaleMaximumValue marks the bounds as set, so Calculate
        /// keeps them. An Interval of NaN leaves the interval for Calculate to choose.
        /// </summary>
        private static ScaleManager Calculate(double minimum, double maximum, bool logarithmic = false, bool isMajor = true, double interval = double.NaN)
        {
            ScaleManager manager = new ScaleManager(minimum, maximum, ScaleRepresentations.Linear, logarithmic, 10, isMajor);
            manager.ScaleMinimumValue = minimum;
            manager.ScaleMaximumValue = maximum;
            manager.Interval = interval;
            manager.Calculate();
            return manager;
        }

        [Fact]
        public void MajorIntervalIsANiceStepAndSetBoundsStay()
        {
            ScaleManager manager = Calculate(0, 100);

            Assert.Equal(10, manager.Interval);
            Assert.Equal(0, manager.ScaleMinimumValue);
            Assert.Equal(100, manager.ScaleMaximumValue);
        }

        [Fact]
        public void BoundsNotSetRoundOutwardToTheInterval()
        {
            // The bounds are not assigned here, so 3 and 93 widen to the nearest multiples of the
            // interval, 0 and 100.
            ScaleManager manager = new ScaleManager(3, 93, ScaleRepresentations.Linear, false, 10, true);
            manager.Calculate();

            Assert.Equal(0, manager.ScaleMinimumValue);
            Assert.Equal(100, manager.ScaleMaximumValue);
        }

        [Fact]
        public void MinorIntervalSplitsAMajorStepInFive()
        {
            // A range of 0 to 10 is expected to give a minor interval of 2.
            Assert.Equal(2, Calculate(0, 10, isMajor: false).Interval);
        }

        [Fact]
        public void DecimalStepsStayExact()
        {
            // A range of 2 has to give exactly 0.2, not a value that is off in the last binary
            // digit.
            Assert.Equal(0.2, Calculate(0, 2).Interval);
        }

        [Fact]
        public void LogarithmicMajorScaleWorksInExponents()
        {
            ScaleManager manager = Calculate(1, 1000, logarithmic: true);

            // On a logarithmic scale the bounds and the interval are powers of ten: 1 to 1000
            // becomes 0 to 3 with a step of 1.
            Assert.Equal(0, manager.ScaleMinimumValue);
            Assert.Equal(3, manager.ScaleMaximumValue);
            Assert.Equal(1, manager.Interval);
        }

        [Fact]
        public void LogarithmicMinorScaleStepsThroughTheDecade()
        {
            Assert.Equal(1, Calculate(1, 10, logarithmic: true, isMajor: false).Interval);
        }

        [Fact]
        public void NonPositiveIntervalIsWorkedOutSoTickLoopsEnd()
        {
            // An interval of zero or below is replaced by the computed one, 10 for 0 to 100, just
            // as NaN is.
            Assert.Equal(10, Calculate(0, 100, interval: 0).Interval);
            Assert.Equal(10, Calculate(0, 100, interval: -5).Interval);
        }

        [Fact]
        public void EmptyRangeGetsAUnitInterval()
        {
            // With equal bounds the interval falls back to 1, and the maximum stays at 50.
            ScaleManager manager = Calculate(50, 50);

            Assert.Equal(1, manager.Interval);
            Assert.Equal(50, manager.ScaleMaximumValue);
        }
    }
}
