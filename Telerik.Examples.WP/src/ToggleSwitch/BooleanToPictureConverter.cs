/*
 * Value converter that maps a boolean binding to one of two Image instances: OnImage for true and
 * OffImage for false.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Data;


namespace Telerik.Examples.WP.ToggleSwitch
{
    public class BooleanToPictureConverter : IValueConverter
    {
        Image imageForConverter;
        Image imageforConverter1;

        public Image OnImage
        {
            get
            {
                return imageForConverter;
            }
            set
            {
                imageForConverter = value;
            }
        }

        public Image OffImage
        {
            get
            {
                return imageforConverter1;
            }
            set
            {
                imageforConverter1 = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast directly, so null or a non-boolean input throws instead of falling
            // back to OffImage.
            return ((bool)value) ? this.OnImage : this.OffImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
