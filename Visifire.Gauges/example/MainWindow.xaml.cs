using System.Windows;

namespace GaugeExample
{
    /// <summary>
    /// A circular gauge whose marker follows the slider, and a thermometer showing 21.5 °C.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void ValueSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (SpeedMarker != null)
                SpeedMarker.Value = e.NewValue;
        }
    }
}
