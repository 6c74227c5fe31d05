/*
 * Runs a live call-center dashboard. A once-per-second timer appends a random point to an area
 * chart and sets each bullet graph to a new random featured measure. The generator builds each
 * point through CreateDataObject, and the chart binds directly to the generator's DataSource. The
 * timer runs only while the example is displayed, since OnDisplayed starts it and OnHidden stops
 * it.
 */
namespace Telerik.Examples.WP.BulletGraph
{
    using System;
    using System.Linq;
    using System.Windows.Threading;
    using Telerik.Examples.WP.Chart;
    using Telerik.Windows.Controls;

    public partial class FirstLook : ExampleControlBase
    {
        private DispatcherTimer timer = new DispatcherTimer();
        private RandomDataGenerator generator = new RandomDataGenerator();
        private Random random = new Random();
        
        public FirstLook()
        {
            this.InitializeComponent();

            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.timer.Tick += new EventHandler(this.OnTimerTick);

            // The generator calls this delegate for each new point and passes the date to use as
            // its category.
            this.generator.CreateDataObject = this.CreateDataObject;

            var series = this.chart.Series[0] as AreaSeries;
            // Typed selectors read Value and Category straight from each ChartBusinessObject.
            series.ValueBinding = new GenericDataPointBinding<ChartBusinessObject, double>() { ValueSelector = (obj) => obj.Value };
            series.CategoryBinding = new GenericDataPointBinding<ChartBusinessObject, object>() { ValueSelector = (obj) => obj.Category };

            this.chart.DataContext = this.generator.DataSource;
        }

        protected override string ExampleName
        {
            get
            {
                return "BulletGraph.FirstLook";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();

            // Ticks begin only once the example is on screen.
            this.timer.Start();
        }

        protected override void OnHidden()
        {
            base.OnHidden();

            // Stopping here keeps hidden pages from updating.
            this.timer.Stop();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            this.generator.Update();
            // Shows the value of the newest point appended by Update.
            this.activeCalls.Text = (this.generator.DataSource.Last() as ChartBusinessObject).Value.ToString();
            // Next's upper bound is exclusive, so these measures fall in 0–249; versus falls in
            // 0–124.
            this.hold.FeaturedMeasure = (double)this.random.Next(0, 250);
            this.duration.FeaturedMeasure = (double)this.random.Next(0, 250);
            this.abandonment.FeaturedMeasure = (double)this.random.Next(0, 250);
            this.versus.FeaturedMeasure = (double)this.random.Next(0, 125);
        }

        private ChartBusinessObject CreateDataObject(DateTime lastDate)
        {
            // The value is an integer from 15 to 29.
            return new ChartBusinessObject() { Value = random.Next(15, 30), Category = lastDate };
        }
    }
}
