/*
 * Reformats a string holding a date into the format passed as the binding parameter, using
 * invariant culture, and passes any other value through unchanged; converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Telerik.Examples.WP.Chart.Features
{
    public class DateTimeStringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = value as string;

            // Non-string values and empty strings are returned as they are.
            if (string.IsNullOrEmpty(s))
                return value;

            DateTime date;
            if (!DateTime.TryParse(value.ToString(), out date))
            {
                return value;
            }

            // Parameter must not be null, e.g. "2010-03-01" with parameter "yyyy" yields "2010".
            return date.ToString(parameter.ToString(), CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
