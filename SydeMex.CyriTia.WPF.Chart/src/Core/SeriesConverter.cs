using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.DataVisualization.Charting;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>Maps series types to chart series, tells which types a layout allows and turns a series into another type.</summary>
    internal static class SeriesConverter
    {
        /// <summary>
        /// The types the layout allows, the default first: categories on X (measures on Y only)
        /// allow column, line, area, bar and scatter; categories on Y (a measure on X only) allow
        /// scatter and pie; measures on both axes, or none, allow scatter.
        /// </summary>
        internal static List<SeriesType> GetAvalibleTypes(TAxesLayout ALayout)
        {
            bool x = ALayout.fXAxisMeasure != null, y = ALayout.fYAxisMeasures.Count > 0;
            if (y && !x)
                return new List<SeriesType> { SeriesType.Column, SeriesType.USUAL, SeriesType.Area, SeriesType.Bar, SeriesType.Scatter };
            if (x && !y)
                return new List<SeriesType> { SeriesType.Scatter, SeriesType.Pie };
            return new List<SeriesType> { SeriesType.Scatter };
        }

        internal static Func<ISeries> SeriesConstuctor(SeriesType AType)
        {
            switch (AType)
            {
                case SeriesType.Column:
                case SeriesType.StackedColumn:
                case SeriesType.StackedColumn100:
                    return () => new ColumnSeries();
                case SeriesType.Bar:
                case SeriesType.StackedBar:
                case SeriesType.StackedBar100:
                    return () => new BarSeries();
                case SeriesType.Pie:
                    return () => new PieSeries();
                case SeriesType.Area:
                case SeriesType.StackedArea:
                case SeriesType.StackedArea100:
                case SeriesType.gtArea:
                case SeriesType.gtArea2:
                    return () => new AreaSeries();
                case SeriesType.USUAL:
                case SeriesType.Line:
                case SeriesType.gtLine:
                case SeriesType.Radar:
                case SeriesType.StackedRadar:
                case SeriesType.StackedRadar100:
                    return () => new LineSeries();
                default:
                    return () => new ScatterSeries();
            }
        }

        /// <summary>The type of the first series (line series read as USUAL); USUAL for no series.</summary>
        internal static SeriesType GetSeriesType(IEnumerable<ISeries> ASeries)
        {
            ISeries s = ASeries.FirstOrDefault();
            if (s is ColumnSeries) return SeriesType.Column;
            if (s is BarSeries) return SeriesType.Bar;
            if (s is PieSeries) return SeriesType.Pie;
            if (s is AreaSeries) return SeriesType.Area;
            if (s is ScatterSeries) return SeriesType.Scatter;
            return SeriesType.USUAL;
        }

        /// <summary>
        /// Replaces the series in its chart, at the same place, by a series of the new type that
        /// shows the same items, bindings and point handling; the trend is kept except on a pie.
        /// </summary>
        internal static void ConvertTo(ISeries ASeries, SeriesType AType, InternalGridChart AGrid)
        {
            DataPointSeries old = ASeries as DataPointSeries;
            System.Windows.Controls.DataVisualization.Charting.Chart chart = old == null ? null : old.SeriesHost as System.Windows.Controls.DataVisualization.Charting.Chart;
            if (chart == null) return;
            int i = chart.Series.IndexOf(old);
            DataPointSeries s = SeriesConstuctor(AType)() as DataPointSeries;
            if (i < 0 || s == null) return;
            s.ItemsSource = old.ItemsSource;
            s.DependentValueBinding = old.DependentValueBinding;
            s.IndependentValueBinding = old.IndependentValueBinding;
            s.HandlerValueBinding = old.HandlerValueBinding;
            s.AfterPointAdd = old.AfterPointAdd;
            if (!(s is PieSeries)) s.Trend = old.Trend;
            chart.Series[i] = s;
        }
    }
}
