// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Chart): chart controls, axes, series, palettes, point
// bindings and the pan-and-zoom behaviour. No chart is drawn: the controls hold the series, axes and palettes they are given,
// and series turn their items into data points through their bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls.Gestures;

namespace Telerik.Windows.Controls
{
    public static class EnumerableExtensions
    {
        public static int Count(this IEnumerable source)
        {
            return source == null ? 0 : source.Cast<object>().Count();
        }

        public static object ElementAt(this IEnumerable source, int index)
        {
            return source.Cast<object>().ElementAt(index);
        }
    }

    [TypeConverter(typeof(DataPointBindingConverter))]
    public abstract class DataPointBinding
    {
        public abstract object GetValue(object instance);
    }

    public class GenericDataPointBinding<TElement, TResult> : DataPointBinding
    {
        public Func<TElement, TResult> ValueSelector { get; set; }

        public override object GetValue(object instance)
        {
            return this.ValueSelector((TElement)instance);
        }
    }

    public class PropertyNameDataPointBinding : DataPointBinding
    {
        public PropertyNameDataPointBinding(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }

        public override object GetValue(object instance)
        {
            PropertyInfo property = instance.GetType().GetProperty(this.PropertyName);
            return property == null ? null : property.GetValue(instance, null);
        }
    }

    /// <summary>Lets XAML write a binding as the property name, e.g. ValueBinding="Value".</summary>
    public class DataPointBindingConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new PropertyNameDataPointBinding((string)value);
        }
    }

    public struct PaletteEntry
    {
        public PaletteEntry(Brush fill, Brush stroke)
        {
            this.Fill = fill;
            this.Stroke = stroke;
        }

        public Brush Fill { get; private set; }
        public Brush Stroke { get; private set; }
    }

    public class ChartPalette
    {
        public ChartPalette()
        {
            this.GlobalEntries = new Collection<PaletteEntry>();
        }

        public string Name { get; set; }
        public Collection<PaletteEntry> GlobalEntries { get; private set; }

        /// <summary>Entries repeat: point i of any series takes entry i modulo the entry count; null without entries.</summary>
        public PaletteEntry? GetEntry(ChartSeries series, int index)
        {
            if (this.GlobalEntries.Count == 0)
            {
                return null;
            }

            return this.GlobalEntries[index % this.GlobalEntries.Count];
        }
    }

    public static class ChartPalettes
    {
        public static readonly ChartPalette Contrast = Create("Contrast", "#FF1E98E4", "#FFFFC500", "#FFFF2A00", "#FFCADE00", "#FF1B9D93", "#FF9B00E3");
        public static readonly ChartPalette ContrastSelected = Create("ContrastSelected", "#FF0E6EAA", "#FFC79A00", "#FFC22000", "#FF98A700", "#FF126C65", "#FF7000A4");
        public static readonly ChartPalette Warm = Create("Warm", "#FFFF9300", "#FFE85A00", "#FFC4161C", "#FFF8C000", "#FF9E1B1E", "#FFD87A00");
        public static readonly ChartPalette WarmSelected = Create("WarmSelected", "#FFC47100", "#FFB04400", "#FF8E1014", "#FFBF9400", "#FF711315", "#FFA35C00");

        private static ChartPalette Create(string name, params string[] colors)
        {
            var palette = new ChartPalette { Name = name };
            foreach (string color in colors)
            {
                var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
                palette.GlobalEntries.Add(new PaletteEntry(brush, brush));
            }

            return palette;
        }
    }

    public class DataPointInfo
    {
        public DataPointInfo(ChartSeries series, DataPoint dataPoint)
        {
            this.Series = series;
            this.DataPoint = dataPoint;
        }

        public ChartSeries Series { get; private set; }
        public DataPoint DataPoint { get; private set; }
    }

    public class ChartSeriesLabelDefinition
    {
        public DataTemplateSelector TemplateSelector { get; set; }
        public DataTemplate Template { get; set; }
        public Style DefaultVisualStyle { get; set; }
        public Thickness Margin { get; set; }
    }

    public abstract class Axis : Control
    {
        public AxisLabelFitMode LabelFitMode { get; set; }
        public int LabelInterval { get; set; }
        public object Title { get; set; }
        public string LabelFormat { get; set; }
    }

    public abstract class CartesianAxis : Axis
    {
    }

    public class CategoricalAxis : CartesianAxis
    {
    }

    public class DateTimeCategoricalAxis : CategoricalAxis
    {
        public string DateTimeComponent { get; set; }
    }

    public class LinearAxis : CartesianAxis
    {
        public LinearAxis()
        {
            this.Minimum = double.NegativeInfinity;
            this.Maximum = double.PositiveInfinity;
        }

        /// <summary>Infinite bounds mean automatic range.</summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double MajorStep { get; set; }
    }

    public class CartesianChartGrid : Control
    {
        public CartesianChartGrid()
        {
            this.XStripeBrushes = new ObservableCollection<Brush>();
            this.YStripeBrushes = new ObservableCollection<Brush>();
        }

        public ObservableCollection<Brush> XStripeBrushes { get; private set; }
        public ObservableCollection<Brush> YStripeBrushes { get; private set; }
        public string MajorLinesVisibility { get; set; }
        public string StripLinesVisibility { get; set; }
    }

    public abstract class ChartSeries : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ChartSeries), new PropertyMetadata(null, OnItemsSourceChanged));

        protected ChartSeries()
        {
            this.LabelDefinitions = new Collection<ChartSeriesLabelDefinition>();
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public bool ShowLabels { get; set; }
        public Collection<ChartSeriesLabelDefinition> LabelDefinitions { get; private set; }
        public RadChartBase Chart { get; internal set; }

        /// <summary>Rebuilds the data points from ItemsSource through the series' bindings.</summary>
        protected abstract void BuildDataPoints();

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChartSeries series = (ChartSeries)d;
            if (e.OldValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= series.OnSourceCollectionChanged;
            }

            if (e.NewValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)e.NewValue).CollectionChanged += series.OnSourceCollectionChanged;
            }

            series.BuildDataPoints();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.BuildDataPoints();
        }

        protected static object Read(DataPointBinding binding, object item)
        {
            if (binding != null)
            {
                return binding.GetValue(item);
            }

            return item is double ? item : null;
        }
    }

    public abstract class PointTemplateSeries : ChartSeries
    {
        public DataTemplate PointTemplate { get; set; }
        public DataTemplateSelector PointTemplateSelector { get; set; }
    }

    public abstract class CartesianSeries : PointTemplateSeries
    {
        public CartesianAxis HorizontalAxis { get; set; }
        public CartesianAxis VerticalAxis { get; set; }
    }

    public class CategoricalSeries : CartesianSeries
    {
        private DataPointBinding valueBinding;
        private DataPointBinding categoryBinding;

        public CategoricalSeries()
        {
            this.DataPoints = new ObservableCollection<CategoricalDataPoint>();
        }

        public ObservableCollection<CategoricalDataPoint> DataPoints { get; private set; }

        public DataPointBinding ValueBinding
        {
            get { return this.valueBinding; }
            set { this.valueBinding = value; this.BuildDataPoints(); }
        }

        public DataPointBinding CategoryBinding
        {
            get { return this.categoryBinding; }
            set { this.categoryBinding = value; this.BuildDataPoints(); }
        }

        protected override void BuildDataPoints()
        {
            if (this.ItemsSource == null)
            {
                return;
            }

            this.DataPoints.Clear();
            int index = 0;
            foreach (object item in this.ItemsSource)
            {
                object value = Read(this.ValueBinding, item);
                this.DataPoints.Add(new CategoricalDataPoint
                {
                    Value = value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture),
                    Category = this.CategoryBinding == null ? index : this.CategoryBinding.GetValue(item),
                    DataItem = item,
                    CollectionIndex = index++
                });
            }
        }
    }

    public class BarSeries : CategoricalSeries
    {
    }

    public class LineSeries : CategoricalSeries
    {
    }

    public class AreaSeries : CategoricalSeries
    {
    }

    public class SplineSeries : CategoricalSeries
    {
    }

    public class PieSeries : CategoricalSeries
    {
    }

    public class OhlcSeries : CartesianSeries
    {
        public OhlcSeries()
        {
            this.DataPoints = new ObservableCollection<OhlcDataPoint>();
        }

        public ObservableCollection<OhlcDataPoint> DataPoints { get; private set; }
        public DataPointBinding OpenBinding { get; set; }
        public DataPointBinding HighBinding { get; set; }
        public DataPointBinding LowBinding { get; set; }
        public DataPointBinding CloseBinding { get; set; }
        public DataPointBinding CategoryBinding { get; set; }

        protected override void BuildDataPoints()
        {
            this.DataPoints.Clear();
            int index = 0;
            foreach (object item in this.ItemsSource ?? new object[0])
            {
                this.DataPoints.Add(new OhlcDataPoint
                {
                    Open = Convert.ToDouble(Read(this.OpenBinding, item), CultureInfo.InvariantCulture),
                    High = Convert.ToDouble(Read(this.HighBinding, item), CultureInfo.InvariantCulture),
                    Low = Convert.ToDouble(Read(this.LowBinding, item), CultureInfo.InvariantCulture),
                    Close = Convert.ToDouble(Read(this.CloseBinding, item), CultureInfo.InvariantCulture),
                    Category = this.CategoryBinding == null ? index : this.CategoryBinding.GetValue(item),
                    DataItem = item,
                    CollectionIndex = index++
                });
            }
        }
    }

    public class CandlestickSeries : OhlcSeries
    {
    }

    public class PresenterCollection<T> : ObservableCollection<T> where T : ChartSeries
    {
    }

    public abstract class ChartBehavior
    {
        public RadChartBase Chart { get; internal set; }

        internal abstract bool HandleGesture(Gesture gesture);
    }

    /// <summary>Mouse wheel zooms, dragging pans; each gesture goes through OnGesture.</summary>
    public class ChartPanAndZoomBehavior : ChartBehavior
    {
        protected virtual bool OnGesture(Gesture gesture)
        {
            Size zoom = this.Chart.Zoom;
            this.Chart.Zoom = new Size(Math.Max(1, zoom.Width * gesture.Scale), Math.Max(1, zoom.Height * gesture.Scale));
            this.Chart.PanOffset = this.Chart.PanOffset + gesture.Translation;
            return true;
        }

        internal override bool HandleGesture(Gesture gesture)
        {
            return this.OnGesture(gesture);
        }
    }

    public abstract class RadChartBase : Control
    {
        private Point? dragStart;

        protected RadChartBase()
        {
            this.Behaviors = new ObservableCollection<ChartBehavior>();
            this.Behaviors.CollectionChanged += (s, e) =>
            {
                foreach (ChartBehavior behavior in this.Behaviors)
                {
                    behavior.Chart = this;
                }
            };
            this.Zoom = new Size(1, 1);
        }

        /// <summary>Makes this chart the owner of every series added to the collection; the series share its DataContext.</summary>
        protected PresenterCollection<T> CreateSeriesCollection<T>() where T : ChartSeries
        {
            var series = new PresenterCollection<T>();
            series.CollectionChanged += (s, e) =>
            {
                foreach (T item in series)
                {
                    item.Chart = this;
                    // Series are no children of the chart in WPF's trees: they take its DataContext through a binding.
                    if (!BindingOperations.IsDataBound(item, DataContextProperty))
                    {
                        BindingOperations.SetBinding(item, DataContextProperty, new Binding("DataContext") { Source = this });
                    }
                }
            };
            return series;
        }

        public ObservableCollection<ChartBehavior> Behaviors { get; private set; }
        public ChartPalette Palette { get; set; }
        public object EmptyContent { get; set; }
        public Size Zoom { get; set; }
        public Point PanOffset { get; set; }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            this.RaiseGesture(new Gesture(e.Delta > 0 ? 1.1 : 1 / 1.1, new Vector()));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.dragStart = e.GetPosition(this);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (this.dragStart.HasValue)
            {
                this.RaiseGesture(new Gesture(1, e.GetPosition(this) - this.dragStart.Value));
                this.dragStart = null;
            }
        }

        private void RaiseGesture(Gesture gesture)
        {
            foreach (ChartBehavior behavior in this.Behaviors.ToList())
            {
                behavior.HandleGesture(gesture);
            }
        }
    }

    [ContentProperty("Series")]
    public class RadCartesianChart : RadChartBase
    {
        public RadCartesianChart()
        {
            this.Series = this.CreateSeriesCollection<CartesianSeries>();
        }

        public PresenterCollection<CartesianSeries> Series { get; private set; }
        public CartesianAxis HorizontalAxis { get; set; }
        public CartesianAxis VerticalAxis { get; set; }
        public CartesianChartGrid Grid { get; set; } = new CartesianChartGrid();
    }

    [ContentProperty("Series")]
    public class RadPieChart : RadChartBase
    {
        public RadPieChart()
        {
            this.Series = this.CreateSeriesCollection<ChartSeries>();
        }

        public PresenterCollection<ChartSeries> Series { get; private set; }
        public ChartPalette SelectionPalette { get; set; }
    }

    [ContentProperty("Series")]
    public class RadPolarChart : RadChartBase
    {
        public RadPolarChart()
        {
            this.Series = this.CreateSeriesCollection<ChartSeries>();
        }

        public Axis PolarAxis { get; set; }
        public Axis RadialAxis { get; set; }

        public PresenterCollection<ChartSeries> Series { get; private set; }
    }
}
