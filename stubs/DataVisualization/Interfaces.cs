// Stand-in for the charting library's interfaces used by SydeMex.CyriTia.WPF.Chart.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public interface IRequireSeriesHost
    {
        ISeriesHost SeriesHost { get; set; }
    }

    public interface ISeries : IRequireSeriesHost
    {
        /// <summary>The trend shown for the series; the caller's own trend object.</summary>
        object Trend { get; set; }
    }

    public interface IAxis
    {
    }

    public interface ISeriesHost
    {
        ObservableCollection<IAxis> Axes { get; }
        ObservableCollection<ISeries> Series { get; }
        ObservableCollection<UIElement> ForegroundElements { get; }
        ObservableCollection<UIElement> BackgroundElements { get; }
    }

    public interface IResourceDictionaryDispenser
    {
        IEnumerator<ResourceDictionary> GetResourceDictionariesWhere(Func<ResourceDictionary, bool> predicate);
        event EventHandler ResourceDictionariesChanged;
    }

    public interface IBatchCommand
    {
        void BeginInit();
        void EndInit();
        void DoInit();
        bool IsUpdate { get; }
    }

    /// <summary>A trend a series draws over its points: the curve through given plot positions.</summary>
    public interface ITrendLine
    {
        Color Color { get; }
        IList<Point> Curve(IList<Point> points);
    }

    public interface IDataPoint
    {
        Color Background { get; set; }
    }
}
