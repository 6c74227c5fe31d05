/*
 * Builds the chart's right-click menu by adding to the base menu according to what lies above the
 * clicked element in the visual tree. If an ancestor carries a member, member filter entries are
 * added. A colored item also gets a color-change entry that recolors its swatch, stores the color
 * through ColorManager and rebuilds the chart. If the click is inside a chart and data points are
 * selected, two entries act on the selected points: one opens their underlying data, the other
 * filters the grid to their cube addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class ChartContextMenuProvider : ContextMenuProvider
    {
        /// <summary>
        /// Icons are created lazily, so an image is loaded only when a menu first shows its entry,
        /// and at most once per provider instance.
        /// </summary>
        private Lazy<Image> fbmpPalette = new Lazy<Image>(() => RadarUtils.GetImage("palette", ""));
        private Lazy<Image> fbmpShowUnderlying = new Lazy<Image>(() => RadarUtils.GetImage("show_underlying", ""));
        private Lazy<Image> fbmpFilterSelection = new Lazy<Image>(() => RadarUtils.GetImage("filtr_sel", ""));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override ContextMenu CreateContextMenu(TOLAPGridGeneric grid, FrameworkElement source)
        {
            if (source == null)
                return null;
            var Result = base.CreateContextMenu(grid, source);

            // The ancestor chain is listed once so that the member lookup and the chart lookup
            // search the same sequence, and in each the first match in walk order wins.
            var items = source.WalkToParent().ToList();
            var m = items.FirstOrDefault(item => item is IMembered) as IMembered;
            if (m != null)
            {
                FillMemberFilter(Result, m.Member);
                if (m is ColoredItem)
                {
                    AddSeparator(Result.Items);
                    var ci = m as ColoredItem;
                    var mi = new MenuItem { Header = RadarUtils.GetResStr("rsChangeColor"), Icon = fbmpPalette.Value };
                    Result.Items.Add(mi);
                    mi.Click += (a, b) =>
                    {
                        var cd = new ColorDialog();
                        // The dialog opens preset to the swatch's current color, which is read
                        // from the swatch background as a SolidColorBrush.
                        cd.ColorPicker.SelectedColor = ((SolidColorBrush)ci.iColor.Background).Color;
                        cd.ShowDialog();
                        // DialogResult is nullable, so a dialog closed without a result counts as
                        // cancelled and nothing changes.
                        if (cd.DialogResult.GetValueOrDefault() == true)
                        {
                            ((SolidColorBrush)ci.iColor.Background).Color = cd.ColorPicker.SelectedColor;
                            // The swatch is recolored in place first, then the color is stored
                            // under the item's unique name and the chart is rebuilt so its series
                            // pick up the new color.
                            ColorManager.ChangeColor(ci.UniqueName, cd.ColorPicker.SelectedColor, grid.iGrid as InternalGridChart);
                            (grid.iGrid as InternalGridChart).Rebuild();
                        }
                    };
                }
            }

            var chart = items.FirstOrDefault(item => item is TChart) as TChart;
            if (chart != null)
            {
                // Selection is read from each data point's handler; the query is deferred, so
                // Count() below is what enumerates it.
                var selectedPoints = Tools.GetDataPoints(grid.iGrid.cData).Where(item => RadarChartExtensions.GetHandler(item).IsSelected);
                // With no selected points, neither point entry is added and the menu keeps only
                // the base and member items.
                if (selectedPoints.Count() == 0)
                    return Result;

                var mt = new MenuItem() { Header = RadarUtils.GetResStr("mnShowUnderlying"), Icon = fbmpShowUnderlying.Value };
                Result.Items.Add(mt);
                mt.Click += (a, b) =>
                {
                    // Selected points are queried again when the entry is clicked, so the window
                    // shows the selection at click time rather than when the menu opened.
                    var list = (this.Grid.iGrid as InternalGridChart).GetSelectedPoints();
                    var ctr = list.Select(x => x.GetHandler().Details).ToList();
                    UnderlyingDataWindow dw = new UnderlyingDataWindow();
                    dw.Initialize(ctr);
                    dw.Show();
                };
                mt = new MenuItem() { Header = RadarUtils.GetResStr("mnFilterSelection") + "...", Icon = fbmpFilterSelection.Value };
                Result.Items.Add(mt);
                mt.Click += (a, b) =>
                {
                    // Each selected point contributes the Address of its handler's Details, and
                    // FilterPoints receives these addresses in selection order.
                    List<ICubeAddress> addrs = new List<ICubeAddress>();
                    var list = (this.Grid.iGrid as InternalGridChart).GetSelectedPoints();
                    var ctr = list.Select(x => x.GetHandler().Details).ToList();
                    foreach (var item in ctr)
                    {
                        addrs.Add(item.Address);
                    }
                    grid.FilterPoints(addrs);
                };
            }
            return Result;
        }
    }
}
