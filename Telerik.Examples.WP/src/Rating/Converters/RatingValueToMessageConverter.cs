/*
 * Turns a numeric rating into a short caption for display. The rating is cut down to a whole
 * number and used as an index into a fixed list of six messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Telerik.Examples.Common;
namespace Telerik.Examples.WP.Rating.Converters
{
    public class RatingValueToMessageConverter : IValueConverter
    {
        private List<string> messages = new List<string>()
        {
            "Tap to rate",
            "Awful",
            "I don't like it",
            "It's OK",
            "I like it",
            "Amazing"
        };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed as a double, so the binding source must supply a double; the
            // cast drops the fraction, so 3.7 gives index 3 and the caption "It's OK", and 0 gives
            // "Tap to rate".
            double input = (double)value;
            int index = (int)input;
            return this.messages[index];
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
