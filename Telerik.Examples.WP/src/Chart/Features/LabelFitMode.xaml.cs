/*
 * A demo page that lets the user switch the label fit mode of a bar chart's horizontal axis and
 * grow or shrink its monthly data. The constructor builds an observable list of ten monthly points
 * and binds it to the first series. It then sets the controls' starting states while an
 * initializing flag makes every handler return early. After that, the check box enables the two
 * radio buttons and picks the mode, and the numeric control adds or removes one point at the end
 * of the list.
 */
namespace Telerik.Examples.WP.Chart.Features
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Charting;
    using Telerik.Windows.Controls;

    public partial class LabelFitMode : UserControl
    {
        /// <summary>
        /// These are the bounds of the point-count numeric control; its starting value of 10
        /// matches the ten points FillData adds.
        /// </summary>
        const int MinDataPointCount = 5,
                           MaxDataPointCount = 20;

        ObservableCollection<ChartBusinessObject> itemsSource;
        /// <summary>
        /// This is true only while the constructor runs, so the events raised by setting control
        /// states there leave the chart alone.
        /// </summary>
        bool initializing;
        /// <summary>
        /// This is the month of the last point in the list: a new point goes one month after it,
        /// and a removal steps it back one month.
        /// </summary>
        DateTime lastDate;
        Random random = new Random();
        
        public LabelFitMode()
        {
            this.InitializeComponent();
            this.initializing = true;

            this.itemsSource = new ObservableCollection<ChartBusinessObject>();
            this.FillData();

            BarSeries barSeries = this.radChart1.Series[0] as BarSeries;
            // The generic bindings read Value and Category straight from each business object, and
            // the category is the point's DateTime month.
            barSeries.ValueBinding = new GenericDataPointBinding<ChartBusinessObject, double>
            {
                ValueSelector = o => o.Value
            };
            barSeries.CategoryBinding = new GenericDataPointBinding<ChartBusinessObject, object>()
            {
                ValueSelector = o => o.Category
            };
            barSeries.ItemsSource = this.itemsSource;

            this.fitModeCheck.IsChecked = true;
            this.multilineRadio.IsChecked = true;
            this.pointCountNumeric.MinValue = MinDataPointCount;
            this.pointCountNumeric.Value = 10;
            this.pointCountNumeric.MaxValue = MaxDataPointCount;

            this.initializing = false;
        }

        void FillData()
        {
            // The date advances a month before each add, so the first point falls one month after
            // the start date and lastDate ends on the tenth point's month.
            this.lastDate = new DateTime(2010, 1, 1);
            for (int i = 0; i < 10; i++)
            {
                this.lastDate = this.lastDate.AddMonths(1);
                // Random.Next has an exclusive upper bound, so each value falls between 105 and
                // 139.
                this.itemsSource.Add(new ChartBusinessObject { Value = random.Next(105, 140), Category = this.lastDate });
            }
        }

        void OnFitModeChecked(object sender, RoutedEventArgs e)
        {
            if (this.initializing)
                return;

            // IsChecked is a nullable bool, so comparing it with true treats the indeterminate
            // state as unchecked.
            bool enabled = this.fitModeCheck.IsChecked == true;
            this.multilineRadio.IsEnabled = enabled;
            this.rotateRadio.IsEnabled = enabled;

            if (enabled)
            {
                // This re-applies whichever radio button is selected, because the radios' own
                // handlers run only when their state changes.
                this.radChart1.HorizontalAxis.LabelFitMode = this.multilineRadio.IsChecked == true ? AxisLabelFitMode.MultiLine : AxisLabelFitMode.Rotate;
            }
            else
            {
                this.radChart1.HorizontalAxis.LabelFitMode = AxisLabelFitMode.None;
            }
        }

        void OnMultilineChecked(object sender, RoutedEventArgs e)
        {
            if (this.initializing)
                return;

            this.radChart1.HorizontalAxis.LabelFitMode = AxisLabelFitMode.MultiLine;
        }

        void OnRotateChecked(object sender, RoutedEventArgs e)
        {
            if (this.initializing)
                return;

            this.radChart1.HorizontalAxis.LabelFitMode = AxisLabelFitMode.Rotate;
        }

        void OnPointCountChanged(object sender, ValueChangedEventArgs<double> e)
        {
            if (this.initializing)
                return;

            // Only one point is added or removed per change. A new value above the count, such as
            // going from 10 to 11, appends a point one month after the last; any other value, such
            // as going from 11 to 10, removes the last point.
            int value = (int)e.NewValue;
            if (value > this.itemsSource.Count)
            {
                this.lastDate = this.lastDate.AddMonths(1);
                this.itemsSource.Add(new ChartBusinessObject { Value = random.Next(105, 140), Category = this.lastDate });
            }
            else
            {
                // lastDate steps back so it names the month of the new last point, which keeps the
                // next added point one month after it.
                this.lastDate = this.lastDate.AddMonths(-1);
                this.itemsSource.RemoveAt(this.itemsSource.Count - 1);
            }
        }
    }
}
