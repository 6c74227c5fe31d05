/*
 * Adds a color swatch to the standard measure pivot panel: the swatch is put into the base panel's
 * stack, colored on Loaded from the chart found by walking up the visual tree, and shown or hidden
 * through ColorVisibility. The same walk lets a mouse move start a drag through that chart.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A measure of a chart's measure group: its pivot panel with a swatch of the measure's series color.</summary>
    public class ChartPivotPanel : PivotPanel
    {
        /// <summary>
        /// The change callback copies each new value to the swatch; the Visible default is what a
        /// new Border already shows, so nothing is needed at start.
        /// </summary>
        public static readonly DependencyProperty ColorVisibilityProperty = DependencyProperty.Register("ColorVisibility", typeof(Visibility),
            typeof(ChartPivotPanel), new FrameworkPropertyMetadata(Visibility.Visible, (d, e) => ((ChartPivotPanel)d).fSwatch.Visibility = (Visibility)e.NewValue));

        private readonly Border fSwatch = new Border { Width = 12, Height = 12, Margin = new Thickness(2, 0, 2, 0), BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };

        /// <summary>
        /// The base gets a null grid, so the panel can reach its chart only once it sits in one;
        /// that is why coloring waits for Loaded.
        /// </summary>
        public ChartPivotPanel(TMeasure AMeasure)
            : base(null, AMeasure, TLayoutArea.PivotTable)
        {
            // If the base content is not a Border holding a StackPanel, the swatch is never added
            // and the panel looks like a plain one.
            StackPanel sp = (Content as Border)?.Child as StackPanel;
            if (sp != null) sp.Children.Insert(0, fSwatch);
            Loaded += (s, e) =>
            {
                InternalGridChart g = Chart == null ? null : Chart.iGrid as InternalGridChart;
                // The color is keyed by the measure's UniqueName, so it stays the same for the
                // same measure in the same chart.
                if (g != null) fSwatch.Background = new SolidColorBrush(ColorManager.GetColor(AMeasure.UniqueName, g));
            };
        }

        public Visibility ColorVisibility
        {
            get { return (Visibility)GetValue(ColorVisibilityProperty); }
            set { SetValue(ColorVisibilityProperty, value); }
        }

        private TOLAPChart Chart
        {
            get
            {
                // Walks up the parents until a TOLAPChart or the root; the result is null when the
                // panel is not inside a chart.
                DependencyObject d = this;
                while (d != null && !(d is TOLAPChart)) d = VisualTreeHelper.GetParent(d);
                return d as TOLAPChart;
            }
        }

        /// <summary>The panel is made without its chart, so a drag starts through the chart it sits in.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TOLAPChart chart = Chart;
            // Only an unhandled move with the left button down can start a drag, and the event is
            // marked handled only when StartDrag accepts it.
            if (!e.Handled && e.LeftButton == MouseButtonState.Pressed && chart != null && chart.StartDrag(this, e)) e.Handled = true;
        }
    }
}
