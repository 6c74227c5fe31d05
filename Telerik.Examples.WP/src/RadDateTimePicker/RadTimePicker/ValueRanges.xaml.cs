/*
 * Stops the time pickers that set the example's range from crossing, comparing only the time of
 * day. The minimum picker refuses a time after the current maximum, and the maximum picker refuses
 * one before the current minimum.
 */
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadTimePicker
{
    public partial class ValueRanges : UserControl
    {
        public ValueRanges()
        {
            InitializeComponent();
            radTimePickerMaxValue.ValueChanging += new NullableDateTimeValueChangingEventHandler(radTimePickerMaxValue_ValueChanging);
            radTimePickerMinValue.ValueChanging += new NullableDateTimeValueChangingEventHandler(radTimePickerMinValue_ValueChanging);
        }

        private void radTimePickerMinValue_ValueChanging(object sender, ValueChangingEventArgs<object> e)
        {
            e.Cancel = (e.NewValue as DateTime?).Value.TimeOfDay > radTimePickerExample.MaxValue.TimeOfDay;
        }

        private void radTimePickerMaxValue_ValueChanging(object sender, ValueChangingEventArgs<object> e)
        {
            // For example, with a minimum of 14:00, choosing 13:30 as the maximum is cancelled,
            // while 14:00 is accepted.
            e.Cancel = (e.NewValue as DateTime?).Value.TimeOfDay < radTimePickerExample.MinValue.TimeOfDay;
        }
    }
}
