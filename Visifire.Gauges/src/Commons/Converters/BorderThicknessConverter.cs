using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Visifire.Commons.Converters
{
    /// <summary>
    /// Binds a Thickness to a single stroke width: its left side.
    /// </summary>
    public class BorderThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Thickness ? ((Thickness)value).Left : 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness(System.Convert.ToDouble(value, culture));
        }
    }
}
