/*
 * Hosts a vertical stack of TChart controls inside one OLAP chart cell and drives drag selection
 * on the owning chart grid. OnApplyTemplate looks up the gCharts template part, asks the chart set
 * to fill it, and wires the mouse handlers only when that part exists. Mouse down captures the
 * mouse, starts selection and clears point selection; move grows the shared SelectionChart
 * rectangle; button up or lost capture ends it. Init writes into gCharts, so it needs the template
 * to have been applied first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF.Chart
{
  /// <summary>Represents a single cell of the OLAPChart, containing one or more TChart objects.</summary>
  public class ChartCell : Cell
  {
    /// <summary>
    /// Template part that holds the charts; null until OnApplyTemplate runs.
    /// </summary>
    public System.Windows.Controls.Grid gCharts;
    /// <summary>
    /// The mouse handlers cast this to InternalGridChart, so they expect a chart grid here.
    /// </summary>
    internal InternalGrid grid;

    static ChartCell()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(ChartCell),
        new FrameworkPropertyMetadata(typeof(ChartCell)));
    }

    public ChartCell(InternalGrid AGrid, ICell cell)
      : base(AGrid.Grid, cell)
    {
      grid = AGrid;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      gCharts = (System.Windows.Controls.Grid) GetTemplateChild("gCharts");

      if (gCharts != null)
      {
        // The chart set fills gCharts, which is why this runs only after gCharts is found.
        if ((grid.Grid as TOLAPChart).ChartSet != null)
          (grid.Grid as TOLAPChart).ChartSet.SetCellContent(this, OLAPCell, grid);

        // Handlers are attached only when the template supplies gCharts, so cells without it never
        // start a selection.
        MouseLeftButtonDown += ChartCell_MouseLeftButtonDown;
        MouseLeftButtonUp += ChartCell_MouseLeftButtonUp;

        LostMouseCapture += new MouseEventHandler(ChartCell_LostMouseCapture);
        MouseMove += ChartCell_MouseMove;
      }
    }

    void ChartCell_MouseMove(object sender, MouseEventArgs e)
    {
      if (!(grid as InternalGridChart).IsSelecting)
      {
        return;
      }

      // Positions are taken relative to cData, so every cell's selection shares one coordinate
      // space.
      var pos = e.GetPosition(grid.cData);

      // The first move after StartSelection fixes the origin; later moves keep that corner and set
      // the size, e.g. origin (10,20) then a move to (50,60) gives width 40 and height 40.
      if ((grid as InternalGridChart).SelectionChart == Rect2.Empty)
      {
        (grid as InternalGridChart).SelectionChart = new Rect2(pos.X, pos.Y, 0, 0);
      }
      else
      {
        (grid as InternalGridChart).SelectionChart = new Rect2((grid as InternalGridChart).SelectionChart.X, 
          (grid as InternalGridChart).SelectionChart.Y, 
          pos.X - (grid as InternalGridChart).SelectionChart.X, 
          pos.Y - (grid as InternalGridChart).SelectionChart.Y);
      }
    }

    void ChartCell_LostMouseCapture(object sender, MouseEventArgs e)
    {
      // Losing capture ends the selection the same way a button release does; the up handler reads
      // neither argument, so nulls are passed.
      ChartCell_MouseLeftButtonUp(null, null);
    }


    void ChartCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      ReleaseMouseCapture();
      (grid as InternalGridChart).IsSelecting = false;
      (grid as InternalGridChart).SelectionChart = Rect2.Empty;
    }

    void ChartCell_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Selection starts only if this cell obtains mouse capture.
      if (!CaptureMouse())
        return;

      (grid as InternalGridChart).StartSelection();

      // The test is exact equality, so Ctrl alone keeps existing point selection while Ctrl+Shift
      // still clears it.
      if (Keyboard.Modifiers != ModifierKeys.Control)
      {
        // Walks every data point under cData, not just this cell's charts.
        foreach (IDataPoint point in Tools.GetDataPoints(grid.cData))
        {
          IDataPointHandler handler = RadarChartExtensions.GetHandler(point);
          if (handler != null)
            handler.IsSelected = false;
        }
      }
    }

    /// <summary>
    /// Adds one row per chart and places chart i in row i; new RowDefinitions default to star
    /// height, so charts share the height equally. Rows are appended, not cleared, on each call.
    /// </summary>
    internal virtual void Init(IList<TChart> charts)
    {
      for (var i = 0; i < charts.Count; i++)
      {
        var chart = charts[i];
        gCharts.RowDefinitions.Add(new RowDefinition());
        gCharts.Children.Add(chart);

        System.Windows.Controls.Grid.SetRow(chart, i);
      }
    }
  }
}
