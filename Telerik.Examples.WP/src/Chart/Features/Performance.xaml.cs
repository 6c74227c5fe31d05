/*
 * Streams data into a categorical chart to show rendering speed. FillData seeds 51 items spaced
 * 500 ms apart. While the page is displayed, a DispatcherTimer drops the oldest item and appends a
 * new one on each tick, so the chart slides forward with a fixed point count. The timer runs only
 * between OnDisplayed and OnHidden. A checkbox toggles the platform frame rate counter, and a
 * slider sets the tick interval.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public partial class Performance : ExampleControlBase
    {
        private Random random = new Random();
        /// <summary>
        /// Bound to the chart and mutated in place, so the chart sees each add and remove through
        /// the collection's change notifications.
        /// </summary>
        private ObservableCollection<ChartBusinessObject> itemsSource;
        private DispatcherTimer timer;
        /// <summary>
        /// The category of the newest item. Every item added moves it 500 ms forward, so categories
        /// stay evenly spaced and in ascending order.
        /// </summary>
        private DateTime lastDate;

        public Performance()
        {
            InitializeComponent();

            this.timer = new DispatcherTimer();
            // Starts at 10 ms until OnIntervalChanged replaces it with the slider value.
            this.timer.Interval = TimeSpan.FromMilliseconds(10);
            this.timer.Tick += new EventHandler(OnTimer);

            // Must run before the DataContext assignment below, because it creates the collection
            // that is assigned there.
            FillData();

            var series = this.radChart1.Series[0] as CategoricalSeries;

            // The generic bindings read Value and Category straight from each ChartBusinessObject
            // through the selector lambdas.
            series.ValueBinding = new GenericDataPointBinding<ChartBusinessObject, double>() { ValueSelector = (obj) => obj.Value };
            series.CategoryBinding = new GenericDataPointBinding<ChartBusinessObject, object>() { ValueSelector = (obj) => obj.Category };

            this.radChart1.DataContext = this.itemsSource;
        }

        protected override string ExampleName
        {
            get
            {
                return "Chart.Features.Performance";
            }
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();
            this.timer.Start();
            // An unset (null) checkbox state counts as unchecked.
            Application.Current.Host.Settings.EnableFrameRateCounter = this.frameCountersCheck.IsChecked.GetValueOrDefault() ? true : false;
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            this.timer.Stop();

            // Always switched off on leaving, so the counter does not stay visible on other pages.
            Application.Current.Host.Settings.EnableFrameRateCounter = false;
        }

        private void FillData()
        {
            this.itemsSource = new ObservableCollection<ChartBusinessObject>();

            // The first item is created only after one 500 ms step, so its category is 12:00:00.5,
            // and after 51 items lastDate reads 12:00:25.5.
            lastDate = new DateTime(2000, 1, 1, 12, 0, 0);

            for (int i = 0; i < 51; i++)
            {
                lastDate = lastDate.AddMilliseconds(500);
                this.itemsSource.Add(CreateBusinessObject());
            }
        }

        /// <summary>
        /// Removing before adding keeps the count at 51 on every tick.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
        {
            lastDate = lastDate.AddMilliseconds(500);
            this.itemsSource.RemoveAt(0);
            this.itemsSource.Add(CreateBusinessObject());
        }

        private ChartBusinessObject CreateBusinessObject()
        {
            ChartBusinessObject item = new ChartBusinessObject()
            {
                Value = random.Next(15, 55),
                Category = lastDate
            };

            return item;
        }

        private void OnFrameCountersClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Host.Settings.EnableFrameRateCounter = this.frameCountersCheck.IsChecked.GetValueOrDefault() ? true : false;
        }

        private void OnIntervalChanged(object sender, ValueChangedEventArgs<double> e)
        {
            // The slider's new value is taken as milliseconds. The change applies to the running
            // timer without restarting it.
            this.timer.Interval = TimeSpan.FromMilliseconds(e.NewValue);
        }
    }
}
