/*
 * Internal contract for a data point that knows its chart area, cell, series, details, selection
 * state and WPF DataPoint.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;


namespace SydeMex.CyriTia.WPF.Chart
{
  internal interface IDataPointHandler : IDataPoint
  {
    TChartArea ChartArea { get; }
    ChartCell ChartCell { get; }
    TOLAPChartSeries Series { get; }
    TChartCellDetails Details { get; }
    bool IsSelected { get; set; }
    DataPoint DataPoint { get; set; }
  }
}
