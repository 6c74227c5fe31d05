/*
 * Checks TEvaluator's statistics against values worked out by hand, compared to nine decimal
 * places.
 */
using System.Collections.Generic;
using SydeMex.CyriTia.WPF;
using Xunit;

namespace Tests.Core
{
    public class EvaluatorTests
    {
        [Fact]
        public void LinearTrendFitsArraysAndListsAlike()
        {
            double a, b;
            // The x values are the 0-based positions, so 1,3,5,7 is 1 + 2x. a comes out as the
            // intercept 1 and b as the slope 2.
            TEvaluator.LinearTrend(new double[] { 1, 3, 5, 7 }, out a, out b);
            Assert.Equal(1, a, 9);
            Assert.Equal(2, b, 9);
            // For 2,2,5 at x 0,1,2: mean x is 1, mean y is 3, Sxy is 3 and Sxx is 2. The slope is
            // 1.5 and the intercept is 3 - 1.5 = 1.5.
            TEvaluator.LinearTrend(new List<double> { 2, 2, 5 }, out a, out b);
            Assert.Equal(1.5, b, 9);
            Assert.Equal(1.5, a, 9);
        }

        [Fact]
        public void MedianOfEvenCountIsMeanOfMiddleValues()
        {
            Assert.Equal(3, TEvaluator.Median(new List<double> { 9, 1, 3 }));
            // Sorted, this is 1,3,5,9, so the median is (3 + 5) / 2 = 4.
            Assert.Equal(4, TEvaluator.Median(new List<double> { 9, 1, 3, 5 }));
        }

        [Fact]
        public void VarianceAndStdDevDivideBySampleOrPopulation()
        {
            // The mean is 5 and the squared deviations add to 32. Dividing by 8 (true) gives 4 and
            // a standard deviation of 2. Dividing by 7 (false) gives 32/7. One value divided by n
            // - 1 = 0 gives NaN.
            var v = new List<double> { 2, 4, 4, 4, 5, 5, 7, 9 };
            Assert.Equal(4, TEvaluator.Variance(v, true), 9);
            Assert.Equal(32.0 / 7, TEvaluator.Variance(v, false), 9);
            Assert.Equal(2, TEvaluator.StdDev(v, true), 9);
            Assert.True(double.IsNaN(TEvaluator.Variance(new List<double> { 1 }, false)));
        }

        [Fact]
        public void CovarianceAndCorrelationOfLinearSeries()
        {
            double[] x = { 1, 2, 3, 4 }, y = { 10, 8, 6, 4 };
            // The deviation products add to -10, and -10 / 4 = -2.5, so covariance divides by n.
            // Perfectly falling y gives a correlation of -1. A constant y has no spread and gives
            // NaN.
            Assert.Equal(-2.5, TEvaluator.Covariance(x, y), 9);
            Assert.Equal(-1, TEvaluator.Correlation(x, y), 9);
            Assert.True(double.IsNaN(TEvaluator.Correlation(x, new double[] { 3, 3, 3, 3 })));
        }
    }
}
