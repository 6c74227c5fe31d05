/*
 * Turns XAML attribute text into a nullable double, so a property can be left unset by writing an
 * empty text or Auto. Input that is not a string goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Visifire.Commons.Converters
{
    /// <summary>
    /// Reads a double? from XAML text; an empty text or "Auto" means no value.
    /// </summary>
    public class NullableDoubleConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only string sources are added to what the base converter already accepts.
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            // Trimming first lets " Auto " or a text of spaces count as no value.
            text = text.Trim();
            if (text.Length == 0 || string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
                return null;

            // The invariant culture is used whatever culture is passed, so "2.5" always reads as
            // 2.5; text that is not a number throws a FormatException.
            return (double?)double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
