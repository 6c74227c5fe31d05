// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Input): date, time and time-span pickers. Each is a picker
// box whose popup holds a plain WPF editor; a user's pick goes through ValueChanging (cancelable), is kept within MinValue/MaxValue
// and then raises ValueChanged. The inline date and time selectors are a WPF calendar and a list of times.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public delegate void NullableDateTimeValueChangingEventHandler(object sender, ValueChangingEventArgs<object> e);

    public enum DateStepBehavior { StartFromBase, MultiplesOnly, BaseAndMultiples }

    public abstract class RadDateTimePicker : RadPickerBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime?), typeof(RadDateTimePicker), new PropertyMetadata(null, (d, e) => ((RadDateTimePicker)d).OnValueChanged(e.OldValue, e.NewValue)));

        protected RadDateTimePicker()
        {
            this.MinValue = DateTime.MinValue;
            this.MaxValue = DateTime.MaxValue;
            this.Content = this.EmptyContent;
            this.PopupOpening += (s, e) => this.PopupContent = this.CreateEditor();
        }

        public event NullableDateTimeValueChangingEventHandler ValueChanging;
        public event EventHandler<ValueChangedEventArgs<object>> ValueChanged;

        public DateTime? Value
        {
            get { return (DateTime?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }
        public string DisplayValueFormat { get; set; }
        public object EmptyContent { get; set; }

        protected abstract string DefaultFormat { get; }

        protected abstract FrameworkElement CreateEditor();

        /// <summary>The user's choice: cancelable through ValueChanging, then kept within MinValue and MaxValue.</summary>
        protected void Pick(DateTime picked)
        {
            var args = new ValueChangingEventArgs<object>(this.Value, picked);
            this.ValueChanging?.Invoke(this, args);
            if (!args.Cancel)
            {
                DateTime value = (DateTime)args.NewValue;
                this.Value = value < this.MinValue ? this.MinValue : value > this.MaxValue ? this.MaxValue : value;
            }

            this.IsPopupOpen = false;
        }

        private void OnValueChanged(object oldValue, object newValue)
        {
            DateTime? value = (DateTime?)newValue;
            this.Content = value.HasValue ? value.Value.ToString(this.DisplayValueFormat ?? this.DefaultFormat, CultureInfo.CurrentCulture) : this.EmptyContent;
            this.ValueChanged?.Invoke(this, new ValueChangedEventArgs<object>(oldValue, newValue));
        }
    }

    public class RadDatePicker : RadDateTimePicker
    {
        public RadDatePicker()
        {
            this.Step = new DateTime(1, 1, 1);
        }

        /// <summary>Day, month and year of Step are the step of each part of a picked date.</summary>
        public DateTime Step { get; set; }
        public DateStepBehavior DayStepBehavior { get; set; }
        public DateStepBehavior MonthStepBehavior { get; set; }
        public DateStepBehavior YearStepBehavior { get; set; }

        protected override string DefaultFormat { get { return "d"; } }

        protected override FrameworkElement CreateEditor()
        {
            var calendar = new System.Windows.Controls.Calendar { DisplayDate = this.Value ?? DateTime.Today };
            if (this.MinValue > DateTime.MinValue)
            {
                calendar.DisplayDateStart = this.MinValue;
            }

            if (this.MaxValue < DateTime.MaxValue)
            {
                calendar.DisplayDateEnd = this.MaxValue;
            }

            calendar.SelectedDatesChanged += (s, e) =>
            {
                if (calendar.SelectedDate.HasValue)
                {
                    this.Pick(this.ApplyStep(calendar.SelectedDate.Value));
                }
            };
            return calendar;
        }

        internal DateTime ApplyStep(DateTime date)
        {
            int year = Snap(date.Year, this.Step.Year, this.YearStepBehavior, 1);
            int month = Snap(date.Month, this.Step.Month, this.MonthStepBehavior, 1);
            int day = Math.Min(Snap(date.Day, this.Step.Day, this.DayStepBehavior, 1), DateTime.DaysInMonth(year, month));
            return new DateTime(year, month, day, date.Hour, date.Minute, date.Second);
        }

        /// <summary>
        /// Moves a date part down to an allowed value: StartFromBase allows base, base+step...; MultiplesOnly step, 2*step...;
        /// BaseAndMultiples base, step, 2*step....
        /// </summary>
        internal static int Snap(int value, int step, DateStepBehavior behavior, int baseValue)
        {
            if (step <= 1)
            {
                return value;
            }

            switch (behavior)
            {
                case DateStepBehavior.MultiplesOnly:
                    return Math.Max(step, value / step * step);
                case DateStepBehavior.BaseAndMultiples:
                    return value < step ? baseValue : value / step * step;
                default:
                    return baseValue + (value - baseValue) / step * step;
            }
        }
    }

    public class RadTimePicker : RadDateTimePicker
    {
        protected override string DefaultFormat { get { return "t"; } }

        protected override FrameworkElement CreateEditor()
        {
            var box = new TextBox { Text = (this.Value ?? DateTime.Now).ToString("t", CultureInfo.CurrentCulture), MinWidth = 120 };
            box.KeyDown += (s, e) =>
            {
                DateTime time;
                if (e.Key == Key.Enter && DateTime.TryParse(box.Text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out time))
                {
                    this.Pick((this.Value ?? DateTime.Today).Date + time.TimeOfDay);
                }
            };
            return box;
        }
    }

    public class RadTimeSpanPicker : RadPickerBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(TimeSpan?), typeof(RadTimeSpanPicker), new PropertyMetadata(null, OnValueChanged));

        public RadTimeSpanPicker()
        {
            this.PopupOpening += (s, e) => this.PopupContent = this.CreateEditor();
        }

        public event EventHandler<ValueChangingEventArgs<object>> ValueChanging;
        public event EventHandler<ValueChangedEventArgs<object>> ValueChanged;

        public TimeSpan? Value
        {
            get { return (TimeSpan?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        private FrameworkElement CreateEditor()
        {
            var box = new TextBox { Text = (this.Value ?? TimeSpan.Zero).ToString(), MinWidth = 120 };
            box.KeyDown += (s, e) =>
            {
                TimeSpan span;
                if (e.Key == Key.Enter && TimeSpan.TryParse(box.Text, CultureInfo.CurrentCulture, out span))
                {
                    var args = new ValueChangingEventArgs<object>(this.Value, span);
                    this.ValueChanging?.Invoke(this, args);
                    if (!args.Cancel)
                    {
                        this.Value = (TimeSpan?)args.NewValue;
                    }

                    this.IsPopupOpen = false;
                }
            };
            return box;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadTimeSpanPicker picker = (RadTimeSpanPicker)d;
            picker.Content = e.NewValue;
            picker.ValueChanged?.Invoke(picker, new ValueChangedEventArgs<object>(e.OldValue, e.NewValue));
        }
    }

    /// <summary>Inline date selector: a WPF calendar; the selected date is the user's pick.</summary>
    public class RadDateSelector : System.Windows.Controls.Calendar
    {
    }

    /// <summary>Inline time selector: a list of the quarter hours of a day; the selected item is the user's pick.</summary>
    public class RadTimeSelector : ListBox
    {
        public RadTimeSelector()
        {
            this.ItemStringFormat = "t";
            // Only the 96 quarter-hour times of today can be picked in this stub, unlike the
            // Telerik time selector, which lets the hour and the minute be picked separately.
            for (int quarter = 0; quarter < 96; quarter++)
            {
                this.Items.Add(DateTime.Today.AddMinutes(15 * quarter));
            }
        }
    }
}
