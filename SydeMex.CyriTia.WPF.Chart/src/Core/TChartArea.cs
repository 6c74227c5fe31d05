using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>One chart of a chart cell: the series of one Y measure group.</summary>
    public class TChartArea
    {
        public TChartArea()
        {
            SeriesList = new List<TOLAPChartSeries>();
        }

        public List<TOLAPChartSeries> SeriesList { get; private set; }
    }
}
