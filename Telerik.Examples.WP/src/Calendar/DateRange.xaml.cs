/*
 * Limits the calendar to the current month, with only its first ten days selectable.
 */
namespace Telerik.Examples.WP.Calendar
{
    using System;
    using System.Windows.Controls;

    public partial class DateRange : UserControl
    {
        public DateRange()
        {
            InitializeComponent();

            // The first day of the current month, despite the variable's name.
            var nextMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            RadCalendar1.DisplayDateStart = nextMonth;
            RadCalendar1.DisplayDateEnd = nextMonth.AddDays(30);
            RadCalendar1.SelectableDateStart = nextMonth;
            // AddDays(9) makes days 1 to 10 selectable, while AddDays(30) shows days 1 to 31.
            RadCalendar1.SelectableDateEnd = nextMonth.AddDays(9);
        }
    }
}
