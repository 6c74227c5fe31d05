/*
 * Lays out OLAP chart cells and axis grids on cumulative offsets built from the grid's column and
 * row sizes. Measure sizes every child and derives the used row and column extent from each cell's
 * paged start and span. Arrange turns the size arrays into running offsets and places data cells,
 * header cells and axis grids. When a nested CellsPanel is present it also places the levels,
 * header and axis containers against the scroll position. AxisGrid stacks axis panels one per row,
 * puts a toolbox over each vertical one and registers itself in the grid's X or Y axis container.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
  /// <summary>Represents the <see cref="SydeMex.CyriTia.WPF.Chart.TOLAPChart">TOLAPChart</see> cell panel in the Chart.
  /// </summary>
  public class ChartCellsPanel : CellsPanel
  {
    #region Arrange & Measure

    /// <summary>
    /// Returns the summed size of the used columns and rows, capped by the available size.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
      int rowCount = 0, colCount = 0;
      foreach (UIElement child in InternalChildren)
      {
        // Once an AxisGrid is met, availableSize stays infinite for it and for every later child,
        // and the final Min then returns the sums unclipped.
        if (child is AxisGrid)
        {
          availableSize = new Size(double.PositiveInfinity,
            double.PositiveInfinity);
        }
        child.Measure(availableSize);
        // Only Cells count toward the extent; other children are measured but skipped.
        if (!(child is Cell))
        {
          continue;
        }
        var cell = (Cell) child;
        // Extent is start plus span, e.g. a cell at paged row 2 spanning 3 rows needs 5 rows.
        rowCount = Math.Max(rowCount, cell.OLAPCell.PagedStartRow + cell.OLAPCell.RowSpan);
        colCount = Math.Max(colCount, cell.OLAPCell.PagedStartColumn + cell.OLAPCell.ColSpan);
      }
      if (IGrid == null || IGrid.colsSize == null)
        return Size.Empty;
      // PartialSum is called with start 0 and the used count, over colsSize and rowsSize.
      return new Size(Math.Min(PartialSum(IGrid.colsSize,0 ,colCount),availableSize.Width),
        Math.Min(PartialSum(IGrid.rowsSize, 0, rowCount), availableSize.Height));
    }

    /// <summary>
    /// Total desired height of all Y-axis grids, used to place the X axis beneath them.
    /// </summary>
    double GetHeightGrids()
    {
      double h = 0;
      foreach (AxisGrid c in ((InternalGridChart)IGrid).cYAxis.Children)
      {
        h += c.DesiredSize.Height;
      }
      return h;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      if (IGrid == null || IGrid.Grid == null || IGrid.Grid.CellSet == null)
        return finalSize;
      if (IGrid.rowsSize != null)
      {
        // Prefix sums: cols[i] is the left edge of column i, e.g. widths {100,50,80} give
        // {0,100,150}; rows work the same way.
        var cols = new double[IGrid.colsSize.Length];
        double acc = 0;
        for (int i = 0; i < IGrid.colsSize.Length; i++)
        {
          cols[i] = acc;
          acc += IGrid.colsSize[i];
        }
        var rows = new double[IGrid.rowsSize.Length];
        acc = 0;
        for (int i = 0; i < IGrid.rowsSize.Length; i++)
        {
          rows[i] = acc;
          acc += IGrid.rowsSize[i];
        }
        bool f = false;

        foreach (UIElement child in InternalChildren)
        {
          // A nested CellsPanel only sets a flag; the containers are arranged after the loop.
          if (child is CellsPanel && IGrid != null)
          {
            f = true;
          }
          else if (child is Cell)
          {
            #region MyRegion

            var cell = (Cell) child;

            if (cell.Parent == IGrid.cData)
            {
              // A data cell whose left edge equals the levels width sits in the first data column
              // and is pushed right by the Y-axis width. The comparison is exact double equality.
              if (cols[cell.OLAPCell.PagedStartColumn] == IGrid.cLevels.DesiredSize.Width)
              {
                cell.Arrange(new Rect(cols[cell.OLAPCell.PagedStartColumn] + ((InternalGridChart) IGrid).cYAxis.DesiredSize.Width,
                  rows[cell.OLAPCell.PagedStartRow], cell.DesiredSize.Width, cell.DesiredSize.Height));
              }
              else
              {
                cell.Arrange(new Rect(cols[cell.OLAPCell.PagedStartColumn],
                  rows[cell.OLAPCell.PagedStartRow], cell.DesiredSize.Width, cell.DesiredSize.Height));
              }
            }
            else
            {
              // Cells outside cData get the full width and height of the columns and rows they
              // span.
              cell.Arrange(new Rect(cols[cell.OLAPCell.PagedStartColumn], rows[cell.OLAPCell.PagedStartRow],
                PartialSum(IGrid.colsSize, cell.OLAPCell.PagedStartColumn, cell.OLAPCell.ColSpan),
                PartialSum(IGrid.rowsSize, cell.OLAPCell.PagedStartRow, cell.OLAPCell.RowSpan)));
            }
            #endregion
          }
          else if (child is AxisGrid)
          {
            if (((AxisGrid)child).Parent == ((InternalGridChart)IGrid).cXAxis)
            {
              // X-axis grids sit at the top row offset, side by side in container order.
              child.Arrange(new Rect(GetX(child), rows[0], child.DesiredSize.Width, child.DesiredSize.Height));
            }
            if (((AxisGrid)child).Parent == ((InternalGridChart)IGrid).cYAxis)
            {
               // Y-axis grids sit at the first column offset, stacked in container order.
               child.Arrange(new Rect(cols[0], GetY(child), child.DesiredSize.Width, child.DesiredSize.Height));
            }
          }
          else
          {
            // Any other child goes at the origin with its desired size.
            child.Arrange(new Rect(child.DesiredSize));
          }
        }

        if (f)
        {
          // The levels block follows the scroll position so it stays pinned.
          IGrid.cLevels.Arrange(new Rect(IGrid.svPosition, IGrid.cLevels.DesiredSize));

          // Column headers scroll only horizontally and row headers only vertically.
          IGrid.cCols.Arrange(
            new Rect(new Point(IGrid.svPosition.X, 0), IGrid.cCols.DesiredSize));
          IGrid.cRows.Arrange(
            new Rect(new Point(0, IGrid.svPosition.Y), IGrid.cRows.DesiredSize));

          ((InternalGridChart)IGrid).cYAxis.Arrange(
            new Rect(IGrid.svPosition.X + IGrid.cCols.DesiredSize.Width, IGrid.cLevels.DesiredSize.Height,
              ((InternalGridChart) IGrid).cYAxis.DesiredSize.Width,
              ((InternalGridChart) IGrid).cYAxis.DesiredSize.Height));
          ((InternalGridChart)IGrid).cXAxis.Arrange(
            new Rect(IGrid.cLevels.DesiredSize.Width + ((InternalGridChart)IGrid).cYAxis.DesiredSize.Width,
              Math.Min(IGrid.cLevels.DesiredSize.Height + GetHeightGrids(),IGrid.svViewArea.Y - ((InternalGridChart)IGrid).cXAxis.DesiredSize.Height + IGrid.svPosition.Y), ((InternalGridChart)IGrid).cXAxis.DesiredSize.Width,
              ((InternalGridChart)IGrid).cXAxis.DesiredSize.Height));
        }
        ((TOLAPChart)IGrid.Grid).ResizeCommonPivotPanels();
      }
      return finalSize;
    }

    /// <summary>
    /// Sums the widths of the siblings before o in cXAxis, e.g. widths 120 and 80 put the third
    /// grid at 200; a grid not in the container gets 0.
    /// </summary>
    double GetX(UIElement o)
    {
      double x = 0;
      int index = ((InternalGridChart) IGrid).cXAxis.Children.IndexOf(o);
      for (int i = 0; i < index; i++)
      {
        x += ((InternalGridChart) IGrid).cXAxis.Children[i].DesiredSize.Width;
      }
      return x;
    }

    /// <summary>
    /// Same as GetX, but sums the heights of earlier siblings in cYAxis.
    /// </summary>
    double GetY(UIElement o)
    {
      double y = 0;
      int index = ((InternalGridChart)IGrid).cYAxis.Children.IndexOf(o);
      for (int i = 0; i < index; i++)
      {
        y += ((InternalGridChart)IGrid).cYAxis.Children[i].DesiredSize.Height;
      }
      return y;
    }
    #endregion
  }

  class AxisGrid : System.Windows.Controls.Grid
  {
    internal ChartCell fCell;
    /// <summary>
    /// Set only by Init: Horizontal for X axes, Vertical for Y axes.
    /// </summary>
    private Orientation _Orientation;

    public Orientation Orientation
    {
      get { return _Orientation; }
    }

    /// <summary>
    /// Every axis panel gets its own row; for Y axes a Canvas is added after the panel in the same
    /// row, so it is drawn on top and later receives a toolbox.
    /// </summary>
    internal void Init(IEnumerable<Panel> axes, ChartCell cell, bool isX,List<TChart> AList)
    {
      _Orientation = isX ? Orientation.Horizontal : Orientation.Vertical;
      fCell = cell;
      var row = 0;
      // White with alpha 0 is a transparent brush; a non-null background lets the panels take
      // mouse input.
      Color cl = Colors.White;
      cl.A = 0;
      foreach (var p in axes)
      {
        var rd = new RowDefinition();
        RowDefinitions.Add(rd);
        Children.Add(p);
        if (!isX)
        {
          var cv = new Canvas();
          Children.Add(cv);
          SetRow(cv, row);
        }
        p.HorizontalAlignment = HorizontalAlignment.Stretch;
        p.Background = new SolidColorBrush(cl);
        SetRow(p, row++);
      }
      // AList must hold at least as many charts as there are axis panels, because InitToolBox
      // indexes it by Canvas count.
      if (!isX && AList.Count>0)
        this.InitToolBox(AList);
      // Registering in cXAxis or cYAxis is what lets ArrangeOverride and GetX/GetY position this
      // grid.
      if (isX)
        ((InternalGridChart)fCell.grid).cXAxis.Children.Add(this);
      else
        ((InternalGridChart)fCell.grid).cYAxis.Children.Add(this);
      HorizontalAlignment = HorizontalAlignment.Stretch;
    }

    /// <summary>
    /// Размещает тулбоксы
    /// </summary>
    /// <param name="list">Список всех графиков в ячейке</param>
    private void InitToolBox(List<TChart>  list)
    {
      int iter = 0;
      for (int i = 0; i < this.Children.Count; i++)
      {
        // The nth Canvas among the children receives a toolbox for the nth chart in the list.
        if (this.Children[i] is Canvas)
        {
          TChart chart = list[iter];
          ToolboxForChart tb = new ToolboxForChart();
          tb.Init(chart);
          SetRow(tb, iter);
          ((Canvas)this.Children[i]).Children.Add(tb);
          iter++;
        }
      }
    }
  }
}
