/*
 * Code-behind for a live chart demo that appends random data on a half-second timer. FillData
 * gives each of the two RandomDataGenerator instances a factory delegate. On each tick both
 * generators are updated, and the last item of each data source feeds the readout text blocks.
 * Each chart's DataContext is the matching generator's DataSource. The timer runs only between
 * OnDisplayed and OnHidden, so no data is generated before the page is first shown or after it is
 * hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Linq;
using System.Windows.Threading;
using Telerik.Charting;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class LiveFeed : ExampleControlBase
    {
        private DispatcherTimer timer;
        private Random random = new Random();

        public LiveFeed()
        {
            this.InitializeComponent();
            // The timer is created stopped; OnDisplayed starts it and OnHidden stops it.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Tick += OnTimer;
            this.FillData();

            
            LineSeries lineFirst = this.radChart1.Series[0] as LineSeries;
            LineSeries lineSecond = this.radChart1.Series[1] as LineSeries;

            // Typed bindings read the properties through delegates. Both line series use Time as
            // their category, while the first plots Low and the second plots High.
            lineFirst.ValueBinding = new GenericDataPointBinding<LiveFeedBusinessObject, double>() { ValueSelector = obj => obj.Low};
            lineFirst.CategoryBinding = new GenericDataPointBinding<LiveFeedBusinessObject, DateTime>() { ValueSelector = obj => obj.Time};

            lineSecond.ValueBinding = new GenericDataPointBinding<LiveFeedBusinessObject, double>() { ValueSelector = obj => obj.High };
            lineSecond.CategoryBinding = new GenericDataPointBinding<LiveFeedBusinessObject, DateTime>() { ValueSelector = obj => obj.Time };

            AreaSeries areaSeries = this.areaChart.Series[0] as AreaSeries;
            areaSeries.ValueBinding = new GenericDataPointBinding<ChartBusinessObject, double>() { ValueSelector = obj => obj.Value };
            areaSeries.CategoryBinding = new GenericDataPointBinding<ChartBusinessObject, object>() { ValueSelector = obj => obj.Category };


            this.radChart1.DataContext = this.indexItemGenerator.DataSource;
            this.areaChart.DataContext = this.volumeItemGenerator.DataSource;
        }

        protected override string ExampleName
        {
            get
            {
                return "Chart.Features.LiveFeed";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();
            timer.Start();
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            timer.Stop();
        }

        private void FillData()
        {
            this.indexItemGenerator.CreateDataObject = this.CreateIndexBusinessObject;
            this.volumeItemGenerator.CreateDataObject = this.CreateVolumeBusinessObject;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so both generators already exist
        /// when FillData assigns their factories and when the DataContext values are set.
        /// </summary>
        RandomDataGenerator indexItemGenerator = new RandomDataGenerator();
        RandomDataGenerator volumeItemGenerator = new RandomDataGenerator();

        private void OnTimer(object sender, EventArgs e)
        {
            this.indexItemGenerator.Update();
            this.volumeItemGenerator.Update();

            // The as-casts expect each generator to produce only objects from the factory assigned
            // to it in FillData.
            var indexObject = this.indexItemGenerator.DataSource.Last() as LiveFeedBusinessObject;
            var volumeObject = this.volumeItemGenerator.DataSource.Last() as ChartBusinessObject;

            // The text updates are queued on the dispatcher. High and low are shown times 1000
            // with up to seven significant digits, so Low 27 shows as 27000. Volume adds a random
            // fraction below 1, so 7 plus 0.42 shows as 7.42M.
            this.Dispatcher.BeginInvoke(() =>
            {
                string format = "G7";
                this.highValueText.Text = (indexObject.High * 1000).ToString(format);
                this.lowValueText.Text = (indexObject.Low * 1000).ToString(format);
                this.volumeText.Text = (volumeObject.Value + random.NextDouble()).ToString("N2") + "M";
            });
        }

        private LiveFeedBusinessObject CreateIndexBusinessObject(DateTime lastDate)
        {
            var obj = new LiveFeedBusinessObject();
            // Random.Next excludes its upper bound, so Low is 15 to 39 and each High draw is 20 to
            // 54. The loop redraws until High exceeds Low; with Low at 39, only draws from 40 to
            // 54 end it.
            var random = this.random.Next(15, 40);
            var date = random;
            double add;
            do
            {
                add = this.random.Next(20, 55);
            } while (add <= date);
            obj.Low = date;
            obj.High = add;
            obj.Time = lastDate;
            return obj;
        }

        private ChartBusinessObject CreateVolumeBusinessObject(DateTime lastDate)
        {
            var outlook = new ChartBusinessObject();
            // Volume is a whole number from 3 to 11, stamped with the date the generator passes
            // in.
            outlook.Value = this.random.Next(3, 12);
            outlook.Category = lastDate;
            return outlook;
        }

        class LiveFeedBusinessObject
        {
            public double Low { get; set; }
            public double High { get; set; }
            public DateTime Time { get; set; }
        }
    }
}
