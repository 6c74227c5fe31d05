/*
 * Tests the chart helpers. TrendFit.Fit returns polynomial coefficients with the lowest power
 * first, for a degree that TrendFit.Degree derives from a trend type, and Evaluate applies those
 * coefficients at a given x. The tests also check that FormatForAxis shortens large values and
 * that TPoint compares by value and prints its coordinates.
 */
using System;
using SydeMex.CyriTia.WPF.Chart;
using Xunit;

namespace Tests.Chart
{
    public class TrendFitTests
    {
        /// <summary>
        /// Passes when the two values differ by less than 1e-6. On failure the message shows both
        /// values.
        /// </summary>
        private static void Near(double expected, double actual)
        {
            Assert.True(Math.Abs(expected - actual) < 1e-6, expected + " <> " + actual);
        }

        [Fact]
        public void LinearFitIsLeastSquaresLine()
        {
            // Least squares on x 0..3 and y 1,3,5,8: the means are 1.5 and 4.25, Sxy is 11.5 and
            // Sxx is 5. That gives a slope of 2.3 in c[1] and an intercept of 4.25 - 3.45 = 0.8 in
            // c[0].
            double[] c = TrendFit.Fit(new double[] { 0, 1, 2, 3 }, new double[] { 1, 3, 5, 8 }, TrendFit.Degree(TTrendType.Line));
            Assert.Equal(2, c.Length);
            Near(0.8, c[0]);
            Near(2.3, c[1]);
        }

        [Fact]
        public void QuadraticAndCubicFitsRecoverTheirPolynomials()
        {
            double[] x = { -2, -1, 0, 1, 2, 3 };
            // Six exact points of 2x² - 3x + 1 must give back 1, -3 and 2 for the powers 0, 1 and
            // 2.
            double[] q = TrendFit.Fit(x, Array.ConvertAll(x, v => 2 * v * v - 3 * v + 1), TrendFit.Degree(TTrendType.Quadre));
            Near(1, q[0]); Near(-3, q[1]); Near(2, q[2]);
            double[] c = TrendFit.Fit(x, Array.ConvertAll(x, v => v * v * v - v), TrendFit.Degree(TTrendType.Cubic));
            Near(0, c[0]); Near(-1, c[1]); Near(0, c[2]); Near(1, c[3]);
            // 2·2.5² - 3·2.5 + 1 = 12.5 - 7.5 + 1 = 6.
            Near(6, TrendFit.Evaluate(q, 2.5));
        }

        [Fact]
        public void DegreeDropsWithTooFewDistinctX()
        {
            // Degree 3 is asked for, but two distinct x only support a line, so two coefficients
            // come back.
            Assert.Equal(2, TrendFit.Fit(new double[] { 1, 2 }, new double[] { 4, 6 }, 3).Length);
            // All x are equal, so only a constant is left: one coefficient, the mean of y, (1 + 2
            // + 6) / 3 = 3.
            double[] c = TrendFit.Fit(new double[] { 5, 5, 5 }, new double[] { 1, 2, 6 }, 2);
            Assert.Single(c);
            Near(3, c[0]);
        }

        [Fact]
        public void NoPointsGiveNoTrendAndLengthsMustMatch()
        {
            // Empty input gives null, not an empty array.
            Assert.Null(TrendFit.Fit(new double[0], new double[0], 1));
            Assert.Throws<ArgumentException>(() => TrendFit.Fit(new double[] { 1 }, new double[0], 1));
        }

        [Fact]
        public void AxisLabelsShortenLargeValues()
        {
            // The expected text is built with the current culture's decimal separator, so the test
            // passes under any culture.
            Assert.Equal((1.5).ToString("0.##") + "M", 1500000.0.FormatForAxis());
            Assert.Equal("25K", 25000.0.FormatForAxis());
            // 9999 stays as it is, so shortening starts above it. NaN gives an empty label.
            Assert.Equal("9999", 9999.0.FormatForAxis());
            Assert.Equal(string.Empty, double.NaN.FormatForAxis());
        }

        [Fact]
        public void ChartPointsCompareByValueAndPrintCommaSeparated()
        {
            // TPoint's == compares coordinates, not references. Equals depends on order, so (1,2)
            // differs from (2,1).
            Assert.True(new TPoint<int, int>(1, 2) == new TPoint<int, int>(1, 2));
            Assert.False(new TPoint<int, int>(1, 2).Equals(new TPoint<int, int>(2, 1)));
            Assert.Equal("1,2", new TPoint<int, int>(1, 2).ToString());
        }
    }
}
