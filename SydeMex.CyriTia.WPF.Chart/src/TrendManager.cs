/*
 * Stores trend settings per name in the grid's state and builds TTrend objects from them.
 * GetTrendWrapper creates an entry with the default trend type and a red colour on the first
 * request. The TrendType overload of ChangeTrendManager sets the type, adding an entry if needed;
 * the Color overload only changes an existing entry. Null or empty names share one key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    class TrendManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveTrend(String s, InternalGridChart iGrid)
        {
            // Dictionary.Remove does nothing when the key is absent.
            iGrid.States.trends.Remove(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Contains(String s, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            return iGrid.States.trends.ContainsKey(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TrendWrapper GetTrendWrapper(String s, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            TrendWrapper sw;
            if (iGrid.States.trends.TryGetValue(s, out sw))
            {
                return sw;
            }
            // After this call the entry is known to exist, so the indexer below finds it.
            ChangeTrendManager(s, default(TrendType), iGrid);
            sw = iGrid.States.trends[s];
            return sw;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ChangeTrendManager(String s, TrendType trendtype, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            TrendWrapper sw;
            if (iGrid.States.trends.TryGetValue(s, out sw))
            {
                sw.TrendType = trendtype;
                return;
            }

            iGrid.States.trends.Add(s, new TrendWrapper(Colors.Red, trendtype));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ChangeTrendManager(String s, Color color, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            TrendWrapper sw;
            if (iGrid.States.trends.TryGetValue(s, out sw))
            {
                sw.Color = color;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TTrend GetTrend(TrendWrapper tw, InternalGridChart iGrid)
        {
            if (tw == null)
                return null;

            // TrendType is converted to TTrendType by a numeric cast, so the two enums' values
            // must line up. A null wrapper gives null.
            return new TTrend(iGrid) 
            { 
                TrendType = (TTrendType)tw.TrendType, 
                Color = tw.Color 
            };
        }
    }
}
