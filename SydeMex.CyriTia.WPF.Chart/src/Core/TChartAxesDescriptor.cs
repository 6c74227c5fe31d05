using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>The Y axes of a chart grid: one per measure group, each chart cell shows one chart per group.</summary>
    public class TChartAxesDescriptor
    {
        public TChartAxesDescriptor()
        {
            ChartAreas = new List<TChartAxisDescriptor>();
        }

        public List<TChartAxisDescriptor> ChartAreas { get; private set; }
    }
}
