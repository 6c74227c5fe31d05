/*
 * Lists the measures of one chart measure group and accepts measures dragged onto it. Init must
 * run first: it stores the group and chart that Drop and AllowDrop later use, and rebuilds the
 * items with one ChartPivotPanel per measure. AllowDrop gives the drop target in chart
 * coordinates, and Drop hands a dropped measure to the chart's pivoting call for this group.
 */
using System.Windows.Controls;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    public class MeasureGroup:ItemsControl, IDragDropReceiver
    {
        TCyriTia.ProgressHelper progressHelper;
        static MeasureGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MeasureGroup), new FrameworkPropertyMetadata(typeof(MeasureGroup)));
        }

        TOLAPChart fChart;

        public TOLAPChart Chart
        {
            get
            {
                return fChart;
            }
            private set
            {
                fChart = value;
            }
        }
        TMeasureGroup fGroup;
        public TMeasureGroup Group
        {
            get
            {
                return fGroup;
            }
            private set
            {
                fGroup = value;
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var tb = GetTemplateChild("tbPrompt") as TextBlock;
            tb.Text = RadarUtils.GetResStr("rsDragMeasure");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Init(TMeasureGroup group, TOLAPChart chart)
        {
            Group = group;
            Chart = chart;
            // Clearing first means a repeated Init replaces the panels instead of adding to them.
            Items.Clear();
            ChartPivotPanel item;
            foreach (var mes in Group)
            {
                item = new ChartPivotPanel(mes);
                // Every panel gets the same choice: color swatches are hidden once the chart
                // layout has a color axis item.
                if (chart.AxesLayout.fColorAxisItem != null)
                    item.ColorVisibility = Visibility.Collapsed;
                else
                    item.ColorVisibility = Visibility.Visible;
                Items.Add(item);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IDragDropReceiver.Drop(IDraggableObject draggedControl)
        {
            var mes = draggedControl.Item as TMeasure;
            if (mes == null)
                return;
            // Passes the drag's source area so the chart knows where the measure was moved from.
            Chart.PivotingP(mes, TLayoutArea.PivotTable, Group, draggedControl.Area);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
        {
            if (draggedControl.Item is TMeasure)
            {
                // Height left below the quick filter, tree and row panels, less a 20 px margin.
                // For example, a chart 600 high with panels 100, 150 and 50 leaves 300: a 250-high
                // group uses its full rect, a 400-high one is cut to 280, and 20 or less gives
                // Rect.Empty.
                var availHeight = Chart.ActualHeight - Chart.QuickFilterPanel.ActualHeight - Chart.TreePanel.ActualHeight - Chart.RowPanel.ActualHeight;
                if (availHeight - 20 > this.ActualHeight)
                    return new Rect(this.GetCoord(Chart), new Size(this.ActualWidth, this.ActualHeight));
                else if (availHeight - 20 > 0)
                    return new Rect(this.GetCoord(Chart), new Size(this.ActualWidth, availHeight - 20));
                else
                    return Rect.Empty;
            }
            return Rect.Empty;
        }
    }
}
