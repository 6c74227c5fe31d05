using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// What a chart grid remembers by unique name (of a member or measure): colors, marker shapes,
    /// point sizes, series types and trends.
    /// </summary>
    internal class TStates
    {
        internal Dictionary<string, ColorWrapper> colors = new Dictionary<string, ColorWrapper>();
        internal Dictionary<string, ShapeWrapper> shapes = new Dictionary<string, ShapeWrapper>();
        internal Dictionary<string, SizeWrapper> sizes = new Dictionary<string, SizeWrapper>();
        internal Dictionary<string, SeriesTypeWrapper> SeriesTypes = new Dictionary<string, SeriesTypeWrapper>();
        internal Dictionary<string, TrendWrapper> trends = new Dictionary<string, TrendWrapper>();
    }
}
