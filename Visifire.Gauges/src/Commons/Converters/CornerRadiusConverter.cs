using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Visifire.Commons.Converters
{
    /// <summary>
    /// Binds a CornerRadius to a single radius (RadiusX/RadiusY of a rectangle): its top left corner.
    /// </summary>
    public class CornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is CornerRadius ? ((CornerRadius)value).TopLeft : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new CornerRadius(System.Convert.ToDouble(value, culture));
        }
    }
}
