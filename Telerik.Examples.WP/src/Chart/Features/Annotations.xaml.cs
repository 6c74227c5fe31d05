/*
 * Sets up the annotations chart example by adding a brush from application resources to the grid's
 * X stripes and binding the first series to seven days of fixed high and low temperatures.
 */
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Telerik.Examples.WP.Chart.Features
{
	public partial class Annotations : UserControl
	{
		public Annotations()
		{
			this.InitializeComponent();

			// The "ChartAnnotations" resource must exist and be a Brush, or the cast fails.
			this.chart.Grid.XStripeBrushes.Add((Brush)Application.Current.Resources["ChartAnnotations"]);
            this.chart.Series[0].ItemsSource = new WeatherData[]
                {
                    new WeatherData() { High = 1, Low = -4, Day = "SUN" },
                    new WeatherData() { High = 6, Low = -2, Day = "MON" },
                    new WeatherData() { High = 17, Low = 5, Day = "TUE" },
                    new WeatherData() { High = 12, Low = 2, Day = "WED" },
                    new WeatherData() { High = 6, Low = -2, Day = "THU" },
                    new WeatherData() { High = 3, Low = -5, Day = "FRI" },
                    new WeatherData() { High = 9, Low = 2, Day = "SAT" }
                };
        }
	}

    /// <summary>
    /// One day of the weather data: its high and low temperatures and the day label used as its
    /// category.
    /// </summary>
    public class WeatherData
    {
        public int High { get; set; }
        public int Low { get; set; }
        public string Day { get; set; }
    }
}
