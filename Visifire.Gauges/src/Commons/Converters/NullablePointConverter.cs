/*
 * Turns XAML attribute text into a nullable point, so a property can be left unset by writing an
 * empty or blank text. Input that is not a string goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Visifire.Commons.Converters
{
    /// <summary>
    /// Reads a Point? from XAML text "x,y"; an empty text means no value.
    /// </summary>
    public class NullablePointConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            // A text of only spaces also counts as empty.
            if (text.Trim().Length == 0)
                return null;

            // Point.Parse reads two numbers, for example "10,20" gives X 10 and Y 20; malformed
            // text throws.
            return (Point?)Point.Parse(text);
        }
    }
}
