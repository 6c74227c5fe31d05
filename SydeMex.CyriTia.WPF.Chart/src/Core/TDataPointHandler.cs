using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>Ties a plotted point to the chart area, chart cell, series and details it shows.</summary>
    internal class TDataPointHandler : IDataPointHandler
    {
        private Color fBackground = Colors.Transparent;

        internal TDataPointHandler(TChartArea AChartArea, ChartCell AChartCell, ICell ACell, TOLAPChartSeries ASeries, TChartCellDetails ADetails)
        {
            ChartArea = AChartArea;
            ChartCell = AChartCell;
            Cell = ACell;
            Series = ASeries;
            Details = ADetails;
        }

        public TChartArea ChartArea { get; private set; }
        public ChartCell ChartCell { get; private set; }
        public ICell Cell { get; private set; }
        public TOLAPChartSeries Series { get; private set; }
        public TChartCellDetails Details { get; private set; }
        public DataPoint DataPoint { get; set; }

        /// <summary>Selection and color are those of the linked point; the color is kept here while no point is linked.</summary>
        public bool IsSelected
        {
            get { return DataPoint != null && DataPoint.IsSelected; }
            set { if (DataPoint != null) DataPoint.IsSelected = value; }
        }

        public Color Background
        {
            get { return DataPoint == null ? fBackground : ((IDataPoint)DataPoint).Background; }
            set
            {
                fBackground = value;
                if (DataPoint != null) ((IDataPoint)DataPoint).Background = value;
            }
        }

        public override string ToString()
        {
            return Details.Description;
        }
    }
}
