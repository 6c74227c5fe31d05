/*
 * Extension helpers that turn a chart cell's details into visual attributes and work with WPF
 * chart objects. Colour, size and shape lookups try the point's own member or value first, then
 * the series, then a fallback. They go through ColorManager, SizeManager and ShapeManager, so
 * equal names share one stored attribute in the grid's state. Other helpers resolve a data point's
 * handler, blend a colour along a gradient brush, map a measure to its axis or value by layout
 * area, and detach an element from its parent.
 */
using System;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Common;
using System.Collections.Generic;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Markup;
using System.Windows.Media;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF.Chart
{
    public static class RadarChartExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TMember GetXMember(this TChartCellDetails point, Dictionary<string, TMember> members)
        {
            if (point.XValue == null)
                return null;

            if (String.IsNullOrEmpty(point.XValue.ToString()))
                return null;

            // The text of XValue is the lookup key. The indexer throws KeyNotFoundException when
            // members lacks that key, while null or empty text gives null.
            return members[point.XValue.ToString()];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TMember GetYMember(this TChartCellDetails point, Dictionary<string, TMember> members)
        {
            if (point.YValue == null)
                return null;

            if (String.IsNullOrEmpty(point.YValue.ToString()))
                return null;

            return members[point.YValue.ToString()];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IDataPointHandler GetHandler(this System.Windows.Controls.DataVisualization.Charting.IDataPoint point)
        {
            // Expects point to be either a DataPoint or an IDataPointHandler that wraps one. The
            // handler found on the DataPoint is pointed back at it before being returned, so
            // callers can reach the point through the handler.
            DataPoint dp = point as DataPoint;
            if (dp == null)
            {
                dp = (point as IDataPointHandler).DataPoint;
            }
            IDataPointHandler h = dp.HandlerValue as IDataPointHandler;
            if (h != null)
            {
                h.DataPoint = dp;
            }
            return h;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSafe<TKey, TValue>(this Dictionary<TKey, TValue> d, TKey key, TValue value)
        {
            // The first value stored for a key wins; later calls with the same key leave it
            // unchanged instead of throwing as Add would.
            if (!d.ContainsKey(key))
            {
                d.Add(key, value);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetColor(this TChartCellDetails point, TOLAPChartSeries series, InternalGridChart grid)
        {
            // Precedence is the point's colour member, then its numeric colour value mapped
            // through the chart's colour legend, then the series colour member, the series
            // measure, the X-axis measure, and finally black. Member-based colours are stored per
            // unique name, so points with the same name share one colour.
            if (point.ColorMember != null)
                return ColorManager.GetColor(point.ColorMember.UniqueName, grid);

            if (!Double.IsNaN(point.ColorValue))
                return ((TOLAPChart)grid.Grid).lgColor.GetColorForValue(point.ColorValue);

            if (series.fColorMember != null && !string.IsNullOrEmpty(series.fColorMember.FUniqueName))
                return ColorManager.GetColor(series.fColorMember.FUniqueName, grid);

            if (series.fMeasure != null && !string.IsNullOrEmpty(series.fMeasure.FUniqueName))
                return ColorManager.GetColor(series.fMeasure.FUniqueName, grid);

            if (grid.Grid.AxesLayout.fXAxisMeasure != null &&
                !string.IsNullOrEmpty(
                    grid.Grid.AxesLayout.fXAxisMeasure
                        .FUniqueName))
                return
                    ColorManager.GetColor(
                        grid.Grid.AxesLayout.fXAxisMeasure.FUniqueName,
                        grid);

            return Colors.Black;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetSize(this TChartCellDetails point, TOLAPChartSeries series, InternalGridChart grid)
        {
            // Member sizes are read with a default of 0, which SizeManager does not store, so a
            // member with no stored size yields 0. NaN means no size applies.
            if (point.SizeMember != null)
                return SizeManager.GetSize(point.SizeMember.UniqueName, 0D, grid);

            if (!Double.IsNaN(point.SizeValue))
                return ((TOLAPChart)grid.Grid).lgSize.GetSizeForValue(point.SizeValue);

            if (series.fSizeMember != null)
                return SizeManager.GetSize(series.fSizeMember.UniqueName, 0D, grid);

            return double.NaN;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TMarkerType GetShape(this TChartCellDetails point, TOLAPChartSeries series, InternalGridChart grid)
        {
            // The point's shape member wins over the series shape member; with neither, the point
            // uses Ellipse.
            if (point.ShapeMember != null)
                return ShapeManager.GetMarkerType(point.ShapeMember.UniqueName, grid);

            if (series.fShapeMember != null)
                return ShapeManager.GetMarkerType(series.fShapeMember.UniqueName, grid);

            return TMarkerType.Ellipse;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddStop(this GradientStopCollection c, double offset, System.Windows.Media.Color color)
        {
            GradientStop s = new GradientStop();
            s.Offset = offset;
            s.Color = color;
            c.Add(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color GetColor(this LinearGradientBrush brush, double position)
        {
            // Finds the nearest stop below and the nearest stop above position and blends linearly
            // between them. Example: with red 0 at offset 0 and red 255 at offset 1, position 0.25
            // gives k = 0.25 and red 63.75, which Convert.ToByte rounds to 64.
            GradientStop left = null;
            GradientStop right = null;
            foreach (GradientStop stop in brush.GradientStops)
            {
                if (stop.Offset == position)
                    return stop.Color;

                if (stop.Offset < position)
                    if (left == null || left.Offset < stop.Offset)
                        left = stop;

                if (stop.Offset > position)
                    if (right == null || right.Offset > stop.Offset)
                        right = stop;
            }

            // A position outside the stops' range takes the colour of the nearest end stop.
            if (left == null)
                return right.Color;
            if (right == null)
                return left.Color;
            double k = (position - left.Offset) / (right.Offset - left.Offset);
            Color r = right.Color;
            Color l = left.Color;
            byte a = System.Convert.ToByte(k * (r.A - l.A) + l.A);
            byte rr = System.Convert.ToByte(k * (r.R - l.R) + l.R);
            byte g = System.Convert.ToByte(k * (r.G - l.G) + l.G);
            byte b = System.Convert.ToByte(k * (r.B - l.B) + l.B);
            return Color.FromArgb(a, rr, g, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TChartAxis GetAxis(this TMeasure m, InternalGridChart grid)
        {
            TChartCellSet cellset = grid.Grid.CellSet as TChartCellSet;
            TAxesLayout al = grid.Grid.AxesLayout;

            // The layout area the measure occupies picks the axis: colours, columns, pages and
            // rows map to the colour, X, shape and size axes.
            switch (grid.GetArea(m.UniqueName))
            {
                case TLayoutArea.gaColors:
                    return cellset.ColorAxisDescriptor.Axis;
                case TLayoutArea.gaColumns:
                    return cellset.XAxisDescriptor.Axis;
                case TLayoutArea.gaPages:
                    return cellset.ShapeAxisDescriptor.Axis;
                case TLayoutArea.gaRows:
                    return cellset.SizeAxisDescriptor.Axis;
                case TLayoutArea.gaRowsAndColumns:
                    // For Y measures, the index of the group in fYAxisMeasures that contains m is
                    // also the index of its chart area. A measure found in no group gives null.
                    for (int i = 0; i < al.fYAxisMeasures.Count; i++)
                    {
                        if (al.fYAxisMeasures[i].Contains(m))
                        {
                            return cellset.YAxesDescriptor.ChartAreas[i].Axis;
                        }
                    }
                    return null;
                default:
                    return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FrameworkElement RemoveSelf(this FrameworkElement element)
        {
            if (element == null)
                return null;

            // The former parent is captured before detaching, because element.Parent is null
            // afterwards. The cast assumes that any parent is a FrameworkElement.
            FrameworkElement parent = (FrameworkElement)element.Parent;

            // Canvas is also a Panel, but once the element is removed here its Parent is null, so
            // the Panel check below does not fire again.
            if (element.Parent is Canvas)
            {
                ((Canvas)element.Parent).Children.Remove(element);
            }

            if (element.Parent is Panel)
            {
                ((Panel)element.Parent).Children.Remove(element);
            }

            if (element.Parent is ContentControl)
            {
                ((ContentControl)element.Parent).Content = null;
            }

            if (element.Parent is IEntryAble)
            {
                ((IEntryAble)element.Parent).Entry = null;

            }

            // A parent of any type not handled above stays set and is reported by this exception.
            if (element.Parent != null)
            {
                throw new Exception("element.Parent != null");
            }

            return parent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetMeasureValue(this IDataPointHandler ph, TMeasure cm, TLayoutArea area)
        {
            switch (area)
            {
                case TLayoutArea.gaColors:
                    return ph.Details.ColorValue;
                case TLayoutArea.gaColumns:
                    return Convert.ToDouble(ph.Details.XValue);
                case TLayoutArea.gaRows:
                    return ph.Details.SizeValue;
                case TLayoutArea.gaRowsAndColumns:
                    return Convert.ToDouble(ph.Details.YValue);
                default:
                    return double.NaN;
            }
        }
    }
}
