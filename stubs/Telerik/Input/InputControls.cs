// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Input): numeric up-down, list picker and calendar,
// built on plain WPF controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>A value between MinValue and MaxValue changed by Change with the - and + buttons.</summary>
    public class RadNumericUpDown : ContentControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(0d, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(0d, OnRangeChanged));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(RadNumericUpDown), new PropertyMetadata(100d, OnRangeChanged));

        private readonly TextBlock display = new TextBlock { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };

        public RadNumericUpDown()
        {
            this.Change = 1;
            var down = new Button { Content = "-", MinWidth = 40 };
            var up = new Button { Content = "+", MinWidth = 40 };
            down.Click += (s, e) => this.Value -= this.Change;
            up.Click += (s, e) => this.Value += this.Change;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(down);
            panel.Children.Add(this.display);
            panel.Children.Add(up);
            this.Content = panel;
            this.display.Text = "0";
        }

        public event EventHandler<ValueChangedEventArgs<double>> ValueChanged;

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double)this.GetValue(MinValueProperty); }
            set { this.SetValue(MinValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)this.GetValue(MaxValueProperty); }
            set { this.SetValue(MaxValueProperty, value); }
        }

        public double Change { get; set; }
        /// <summary>
        /// RepeatIntervalDecrementStep is only stored in this stub: each click of - or + changes
        /// Value once, and holding a button down does not repeat the step, unlike the Telerik
        /// control, which keeps stepping while a button is held.
        /// </summary>
        public TimeSpan RepeatIntervalDecrementStep { get; set; }

        private static object CoerceValue(DependencyObject d, object value)
        {
            RadNumericUpDown upDown = (RadNumericUpDown)d;
            return Math.Max(upDown.MinValue, Math.Min(upDown.MaxValue, (double)value));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadNumericUpDown upDown = (RadNumericUpDown)d;
            upDown.display.Text = e.NewValue.ToString();
            upDown.ValueChanged?.Invoke(upDown, new ValueChangedEventArgs<double>((double)e.OldValue, (double)e.NewValue));
        }
    }

    /// <summary>Collapsed it shows only the selected item; a tap expands it to all items, and picking one collapses it again.</summary>
    public class RadListPicker : ListBox
    {
        private bool justPicked;

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(RadListPicker), new PropertyMetadata(false, (d, e) => ((RadListPicker)d).UpdateContainers()));

        public bool IsExpanded
        {
            get { return (bool)this.GetValue(IsExpandedProperty); }
            set { this.SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Header is only stored in this stub and is never displayed, unlike the Telerik list
        /// picker, which shows its header above the picker box.
        /// </summary>
        public object Header { get; set; }

        public UIElement SelectedVisualItem
        {
            get { return this.SelectedItem == null ? null : this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as UIElement; }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((UIElement)element).Visibility = this.IsExpanded || item == this.SelectedItem || this.SelectedItem == null ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            this.justPicked = this.IsExpanded;
            this.IsExpanded = false;
            this.UpdateContainers();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (this.justPicked)
            {
                this.justPicked = false;
            }
            else if (!this.IsExpanded)
            {
                this.IsExpanded = true;
                e.Handled = true;
            }
        }

        private void UpdateContainers()
        {
            foreach (object item in this.Items)
            {
                UIElement container = this.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (container != null)
                {
                    container.Visibility = this.IsExpanded || item == this.SelectedItem || this.SelectedItem == null ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }
    }

    /// <summary>WPF calendar whose selectable range blacks out the days outside it.</summary>
    public class RadCalendar : Calendar
    {
        private DateTime? selectableStart;
        private DateTime? selectableEnd;

        /// <summary>
        /// WeekNumbersVisibility is only stored in this stub and no week numbers appear, unlike the
        /// Telerik calendar, which shows a column of week numbers when the property is Visible.
        /// </summary>
        public Visibility WeekNumbersVisibility { get; set; }

        public DateTime? SelectableDateStart
        {
            get { return this.selectableStart; }
            set { this.selectableStart = value; this.UpdateBlackout(); }
        }

        public DateTime? SelectableDateEnd
        {
            get { return this.selectableEnd; }
            set { this.selectableEnd = value; this.UpdateBlackout(); }
        }

        private void UpdateBlackout()
        {
            this.BlackoutDates.Clear();
            if (this.selectableStart.HasValue && this.selectableStart.Value > DateTime.MinValue)
            {
                this.BlackoutDates.Add(new CalendarDateRange(DateTime.MinValue, this.selectableStart.Value.AddDays(-1)));
            }

            if (this.selectableEnd.HasValue && this.selectableEnd.Value < DateTime.MaxValue.Date)
            {
                this.BlackoutDates.Add(new CalendarDateRange(this.selectableEnd.Value.AddDays(1), DateTime.MaxValue));
            }
        }
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>An appointment shown by the calendar.</summary>
    public interface IAppointment
    {
        DateTime StartDate { get; }
        DateTime EndDate { get; }
        string Subject { get; }
    }
}
