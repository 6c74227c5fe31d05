using System;
using System.Windows;
using System.Windows.Data;

namespace Telerik.Examples.WP.Data
{
    /// <summary>
    /// Provides a means to receive an image path for a corresponding album based on its ID.
    /// </summary>
    public class AlbumIDToImagePathConverter : IValueConverter
    {
        /// <summary>
        /// Only an int becomes a path: the base path, then the value, then ".png". For example, 7
        /// gives "Images/CheckBoxes/7.png". A converter parameter replaces the base path, and any
        /// non-int value is returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string basePath = "Images/CheckBoxes/";

            if (parameter != null)
            {
                basePath = parameter.ToString();
            }

            if (value is int)
            {
                return basePath + value.ToString() + ".png";
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
