/*
 * Formats a double binding value as its rounded whole number followed by a space and the parameter
 * text. It works one way only.
 */
using System;
using System.Windows.Data;

namespace Telerik.QSF.WP
{
    public class DoubleToStringConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double rating = (double)value;
            // A null parameter becomes empty, so 3.6 gives "4 " with a trailing space. Math.Round
            // rounds half to even, so 2.5 shows as 2.
            string ratingText = (string)parameter ?? string.Empty;

            return string.Format("{0} {1}", Math.Round(rating, 0), ratingText);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
