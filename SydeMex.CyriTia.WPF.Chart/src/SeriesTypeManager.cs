/*
 * Chooses and remembers a series type per name in the grid's state, with null or empty names
 * sharing one key. GetSeriesType returns the stored type or, on the first request, stores the type
 * suggested by the current axes layout. Later layout changes therefore do not alter a type already
 * stored for a name.
 */
using System;
using SydeMex.CyriTia.WPF.Common;
using System.Runtime.CompilerServices;
namespace SydeMex.CyriTia.WPF.Chart
{
    internal class SeriesTypeManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SeriesType PreferredSeriesType(InternalGridChart iGrid)
        {
            TAxesLayout al = iGrid.Grid.AxesLayout;

            // Decision order: a shape axis item gives bubble. With no Y measures, the result is
            // Area2 if there is an X measure, else Area. An X measure alongside Y measures gives
            // bubble. Otherwise the last column level decides: line for a date hierarchy, area for
            // anything else or when there are no levels.
            if (al.fShapeAxisItem != null)
                return SeriesType.gtBubble;

            if (al.fYAxisMeasures.Count == 0)
            {
                if (al.fXAxisMeasure != null)
                    return SeriesType.gtArea2;
                else
                    return SeriesType.gtArea;
            }

            if (al.fXAxisMeasure != null)
                return SeriesType.gtBubble;

            if (al.fColumnLevels == null || al.fColumnLevels.Count == 0)
                return SeriesType.gtArea;

            TLevel l = al.fColumnLevels[al.fColumnLevels.Count - 1] as TLevel;
            if (l != null && l.Hierarchy.IsDate)
                return SeriesType.gtLine;

            return SeriesType.gtArea;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Contains(String s, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            return iGrid.States.SeriesTypes.ContainsKey(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SeriesType GetSeriesType(String s, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            SeriesTypeWrapper stw;
            if (iGrid.States.SeriesTypes.TryGetValue(s, out stw))
            {
                return stw.Value;
            }

            SeriesType st = PreferredSeriesType(iGrid);
            ChangeSeriesType(s, st, iGrid);
            return st;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeSeriesType(String s, SeriesType st, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            SeriesTypeWrapper stw;
            if (iGrid.States.SeriesTypes.TryGetValue(s, out stw))
            {
                stw.Value = st;
                return;
            }

            iGrid.States.SeriesTypes.Add(s, new SeriesTypeWrapper(st));
        }
    }
}
