/*
 * Keeps the two date pickers that set the example picker's range from crossing: a new minimum
 * later than the current maximum is refused, and so is a new maximum earlier than the current
 * minimum. Only the date parts are compared.
 */
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadDatePicker
{
    public partial class ValueRanges : UserControl
    {
        public ValueRanges()
        {
            InitializeComponent();

            radDatePickerMinValue.ValueChanging += new NullableDateTimeValueChangingEventHandler(radDatePickerMinValue_ValueChanging);
            radDatePickerMaxValue.ValueChanging += new NullableDateTimeValueChangingEventHandler(radDatePickerMaxValue_ValueChanging);
        }

        private void radTimePickerMinValue_ValueChanging(object sender, ValueChangingEventArgs<object> e)
        {
            e.Cancel = (e.NewValue as DateTime?).Value.Date > radDatePickerExample.MaxValue.Date;
        }

        /// <summary>
        /// Cancels a maximum earlier than the example's MinValue date; for example, a minimum of 10
        /// March refuses 9 March but accepts 10 March.
        /// </summary>
        private void radDatePickerMaxValue_ValueChanging(object sender, ValueChangingEventArgs<object> e)
        {
            e.Cancel = ((DateTime?)e.NewValue).Value.Date < radDatePickerExample.MinValue.Date;
        }

        /// <summary>
        /// Cancels a minimum later than the example's MaxValue date; an equal date is allowed.
        /// </summary>
        private void radDatePickerMinValue_ValueChanging(object sender, ValueChangingEventArgs<object> e)
        {
            e.Cancel = ((DateTime?)e.NewValue).Value.Date > radDatePickerExample.MaxValue.Date;
        }

        private void radTimePickerMaxValue_ValueChanging(object sender, ValueChangingEventArgs<object> e)
        {
            e.Cancel = (e.NewValue as DateTime?).Value.Date < radDatePickerExample.MinValue.Date;
        }
    }
}
