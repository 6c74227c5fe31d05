using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>The trend line a series shows: the fit of its points of the chosen kind, in the chosen color (red unless set).</summary>
    internal class TTrend : ITrendLine
    {
        private const int Steps = 50;

        /// <summary>The grid's trend settings are passed in by the caller (TrendManager), so the grid itself is not kept.</summary>
        public TTrend(InternalGridChart AGrid)
        {
            TrendType = TTrendType.Line;
            Color = Colors.Red;
        }

        public TTrendType TrendType { get; set; }
        public Color Color { get; set; }

        /// <summary>The fitted curve over the points' X range, sampled evenly; empty for fewer than two points.</summary>
        public IList<Point> Curve(IList<Point> Points)
        {
            if (Points.Count < 2) return new List<Point>();
            double[] c = TrendFit.Fit(Points.Select(p => p.X).ToList(), Points.Select(p => p.Y).ToList(), TrendFit.Degree(TrendType));
            double min = Points.Min(p => p.X), max = Points.Max(p => p.X);
            return Enumerable.Range(0, Steps + 1).Select(i => min + (max - min) * i / Steps)
                .Select(x => new Point(x, TrendFit.Evaluate(c, x))).ToList();
        }
    }
}
