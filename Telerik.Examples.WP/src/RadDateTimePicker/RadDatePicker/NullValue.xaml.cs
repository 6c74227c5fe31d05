/*
 * Code-behind for a date picker sample where a button click sets the picker's Value to null.
 */
namespace Telerik.Examples.WP.RadDateTimePicker.RadDatePicker
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class NullValue : UserControl
    {
        public NullValue()
        {
            this.InitializeComponent();
        }

        private void btnClearValue_Click(object sender, RoutedEventArgs e)
        {
            // Value's type accepts null, so the picker can be cleared rather than only changed.
            this.radDatePickerExample.Value = null;
        }
    }
}
