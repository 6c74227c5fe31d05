/*
 * Keeps a second chart in step with this behavior's chart: on each gesture it copies the chart's
 * current zoom and pan offset to SecondChart, then runs the base gesture handling.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Gestures;

namespace Telerik.Examples.WP.Chart.Features
{
    public class ExtendedPanZoomBehavior : ChartPanAndZoomBehavior
    {
      RadChartBase secondChart;
      public ExtendedPanZoomBehavior()
      {
      }

      public RadChartBase SecondChart
      {
          get { return this.secondChart; }
          set { this.secondChart = value; }
      }

      protected override bool OnGesture(Gesture gesture)
      {
          // SecondChart must be set before any gesture arrives, and the values are copied before
          // the base call updates them.
          this.SecondChart.Zoom = this.Chart.Zoom;
          this.SecondChart.PanOffset = this.Chart.PanOffset;
          return base.OnGesture(gesture);
      }
    }
}
