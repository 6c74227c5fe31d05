/*
 * Helpers for the chart: they find the hierarchy behind the last column-axis entry of the OLAP
 * grid, flatten the grid's dimensions into lists of hierarchies or levels, and lazily collect
 * data-point elements from a WPF visual tree. FindLastColumnHierarchy relies on GetHierarchies to
 * match a level to a hierarchy by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Collections;

namespace SydeMex.CyriTia.WPF.Chart
{
	static class Tools
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static IDescriptionable FindLastColumnHierarchy(InternalGridChart grid)
        {
            var axesLayout = grid.Grid.AxesLayout;
            // No column levels means there is no hierarchy to report, so null is returned.
            if (axesLayout.fColumnLevels == null || axesLayout.fColumnLevels.Count() == 0)
                return null;
            var lastLevelOrHierarhy = axesLayout.fColumnLevels[axesLayout.fColumnLevels.Count - 1];
            GetLevels(grid.Grid);
            TLevel mdxLevel;
            try
            {
                // An entry that is not a TLevel (for example, a hierarchy) is returned unchanged.
                mdxLevel = lastLevelOrHierarhy as TLevel;
                if (mdxLevel == null)
                    return lastLevelOrHierarhy;
            }
            catch
            {
                return lastLevelOrHierarhy;
            }
            THierarchy mdxHier = null;
            var hiers = GetHierarchies(grid.Grid);
            // The first hierarchy whose DisplayName equals the level's DisplayName wins, searched
            // in dimension order.
            foreach (var h in hiers)
            {
                if (h.DisplayName == mdxLevel.DisplayName)
                {
                    mdxHier = h;
                    break;
                }
                if (mdxHier != null)
                {
                    break;
                }
            }
            if (mdxHier != null)
            {
                lastLevelOrHierarhy = mdxHier;
            }
            // If no hierarchy matched by name, the level's own Hierarchy is returned instead.
            if (lastLevelOrHierarhy is TLevel)
            {
                return (lastLevelOrHierarhy as TLevel).Hierarchy;
            }
            return lastLevelOrHierarhy;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<THierarchy> GetHierarchies(TOLAPGridGeneric OGrid)
        {
            var list = new List<THierarchy>();
            foreach (TDimension dim in OGrid.Dimensions)
            {
                foreach (THierarchy hier in dim.Hierarchies)
                {
                    list.Add(hier);
                }
            }
            return list;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static List<TLevel> GetLevels(TOLAPGridGeneric OGrid)
        {
            var list = new List<TLevel>();
            foreach (TDimension dim in OGrid.Dimensions)
            {
                foreach (THierarchy hier in dim.Hierarchies)
                {
                    if (hier.Levels != null)
                    {
                        foreach (TLevel level in hier.Levels)
                        {
                            list.Add(level);
                        }
                    }
                }
            }
            return list;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static IEnumerable<IDataPoint> GetDataPoints(DependencyObject src)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(src); i++)
            {
                var child = VisualTreeHelper.GetChild(src, i);
                if (child is IDataPoint)
                {
                    yield return child as IDataPoint;
                }
                else
                {
                    foreach (var i2 in GetDataPoints(child))
                    {
                        yield return i2;
                    }
                }
            }
        }
	}
}
