/*
 * Lists one MeasureGroup per y-axis measure group of a chart and accepts measures dropped onto its
 * prompt text. Init rebuilds the items from the chart's layout and stores the chart, which Drop
 * and AllowDrop use afterwards.
 */
using SydeMex.CyriTia.WPF.Common;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF.Chart
{
    public class MeasureGroupArea : ItemsControl, IDragDropReceiver
    {
        private TextBlock tbPrompt;
        private TCyriTia.ProgressHelper progressHelper;

        static MeasureGroupArea()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MeasureGroupArea), new FrameworkPropertyMetadata(typeof(MeasureGroupArea)));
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

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            tbPrompt = GetTemplateChild("tbPrompt") as TextBlock;
            tbPrompt.Text = RadarUtils.GetResStr("rsDragMeasure2");
        }

        internal void Init(TOLAPChart chart)
        {
            // Without a cube nothing is stored or cleared, so any earlier items stay.
            if (chart.Cube == null)
                return;
            Chart = chart;
            Items.Clear();
            MeasureGroup ig;
            foreach (var mg in Chart.AxesLayout.fYAxisMeasures)
            {
                ig = new MeasureGroup();
                ig.Init(mg, Chart);
                Items.Add(ig);
            }
        }

        void IDragDropReceiver.Drop(IDraggableObject draggedControl)
        {
            var m = draggedControl.Item as TMeasure;
            if (m == null)
                return;
            // Items that are not measures are ignored. A measure is passed to the chart's
            // PivotingP together with the area it was dragged from.
            Chart.PivotingP(m, TLayoutArea.None, null, draggedControl.Area);
        }

        Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
        {
            if (draggedControl.Item is TMeasure)
            {
                // The drop target is the prompt's rectangle in chart coordinates, cut off at the
                // chart's bottom. With a chart 300 high and a prompt 40 high at y 280, the height
                // shrinks to 20. A prompt that starts at or below 300 gives Rect.Empty.
                var tp = tbPrompt.GetCoord(Chart).Y;
                if (tp + tbPrompt.ActualHeight < Chart.ActualHeight)
                    return new Rect(tbPrompt.GetCoord(Chart), tbPrompt.GetActualSize());
                if (Chart.ActualHeight - tp > 0)
                    return new Rect(tbPrompt.GetCoord(Chart), new Size(tbPrompt.ActualWidth, Chart.ActualHeight - tp));
                return Rect.Empty;
            }
            return Rect.Empty;
        }
    }
}
