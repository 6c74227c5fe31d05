/*
 * Lets a check box show or hide the week numbers of RadCalendar1 when it is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Telerik.Examples.WP.Calendar
{
    public partial class WeekNumbers : UserControl
    {
        public WeekNumbers()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // This assumes the sender is a two-state CheckBox, because a null IsChecked would make
            // Value throw.
            if (checkBox.IsChecked.Value)
            {
                this.RadCalendar1.WeekNumbersVisibility = Visibility.Visible;
            }
            else
            {
                this.RadCalendar1.WeekNumbersVisibility = Visibility.Collapsed;
            }
        }
    }
}
