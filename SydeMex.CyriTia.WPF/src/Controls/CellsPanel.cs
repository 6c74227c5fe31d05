using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Lays out the grid's cells on the column widths and row heights InternalGrid measured. The
    /// panels of the fixed headers sit inside the data panel and follow the scroll position so the
    /// headers stay in view.
    /// </summary>
    public class CellsPanel : Panel
    {
        public InternalGrid IGrid { get; set; }

        /// <summary>The sum of Count sizes from Start (clipped to the array).</summary>
        public static double PartialSum(double[] sizes, int start, int count)
        {
            double res = 0;
            if (sizes == null) return res;
            for (int i = Math.Max(start, 0); i < Math.Min(start + count, sizes.Length); i++) res += sizes[i];
            return res;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var inf = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in InternalChildren) child.Measure(inf);
            if (IGrid == null || IGrid.colsSize == null || IGrid.rowsSize == null) return new Size();
            return new Size(PartialSum(IGrid.colsSize, 0, IGrid.colsSize.Length), PartialSum(IGrid.rowsSize, 0, IGrid.rowsSize.Length));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            bool fixX = IGrid != null && (this == IGrid.cCols || this == IGrid.cLevels);
            bool fixY = IGrid != null && (this == IGrid.cRows || this == IGrid.cLevels);
            foreach (UIElement child in InternalChildren)
            {
                var cell = child as Cell;
                if (cell == null || IGrid == null || IGrid.colsSize == null)
                {
                    // a header panel: over the data cells, re-arranged as the scroll position moves
                    SetZIndex(child, 1);
                    child.InvalidateArrange();
                    child.Arrange(new Rect(finalSize));
                    continue;
                }
                ICell c = cell.OLAPCell;
                double x = PartialSum(IGrid.colsSize, 0, c.PagedStartColumn) + (fixX ? IGrid.svPosition.X : 0);
                double y = PartialSum(IGrid.rowsSize, 0, c.PagedStartRow) + (fixY ? IGrid.svPosition.Y : 0);
                child.Arrange(new Rect(x, y, PartialSum(IGrid.colsSize, c.PagedStartColumn, c.ColSpan), PartialSum(IGrid.rowsSize, c.PagedStartRow, c.RowSpan)));
            }
            return finalSize;
        }
    }
}
