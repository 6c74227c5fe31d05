/*
 * Fills a bar chart with six points whose categories are DateTime values, so that the chart can
 * place bars along a timeline.
 */
namespace Telerik.Examples.WP.Chart.Features
{
    using System;
    using System.Windows.Controls;

    using Telerik.Charting;
    using Telerik.Windows.Controls;

    public partial class Timeline : UserControl
    {
        public Timeline()
        {
            this.InitializeComponent();

            // The first series must be a BarSeries, or the null result of the cast fails on the
            // first Add.
            BarSeries barSeries = this.radChart.Series[0] as BarSeries;
            // Parsing a time-only string gives today's date at that time, so the categories change
            // from day to day. The points are added out of time order: 10, 16, 12, 11, 15, 14.
            barSeries.DataPoints.Add(new CategoricalDataPoint() { Category = DateTime.Parse("10:00"), Value = 1.2 });
            barSeries.DataPoints.Add(new CategoricalDataPoint() { Category = DateTime.Parse("16:00"), Value = 7.6 });
            barSeries.DataPoints.Add(new CategoricalDataPoint() { Category = DateTime.Parse("12:00"), Value = 3.5 });
            barSeries.DataPoints.Add(new CategoricalDataPoint() { Category = DateTime.Parse("11:00"), Value = 1.5 });
            barSeries.DataPoints.Add(new CategoricalDataPoint() { Category = DateTime.Parse("15:00"), Value = 7.9 });
            barSeries.DataPoints.Add(new CategoricalDataPoint() { Category = DateTime.Parse("14:00"), Value = 2.75 });
        }
    }
}
