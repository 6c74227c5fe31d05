/*
 * Converts enum values to display text and back for TypeConverter users, using each field's
 * DescriptionAttribute when it has one.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Shows enum values by their [Description] text (the name when there is none) and reads them back.
    /// </summary>
    public class TEnumTypeConverter : EnumConverter
    {
        public TEnumTypeConverter(Type type) : base(type) { }

        private string TextOf(object value)
        {
            string name = Enum.GetName(EnumType, value);
            // A value with no defined name, such as a combination of flags, becomes its number as
            // invariant text.
            if (name == null) return Convert.ToString(value, CultureInfo.InvariantCulture);
            DescriptionAttribute d = (DescriptionAttribute)Attribute.GetCustomAttribute(
                EnumType.GetField(name, BindingFlags.Public | BindingFlags.Static), typeof(DescriptionAttribute));
            return d != null ? d.Description : name;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a boxed value of exactly this enum type gets the description text; anything
            // else goes to EnumConverter.
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                return TextOf(value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            // The first value in Enum.GetValues order whose text matches exactly, case included,
            // wins; a string that matches none falls back to EnumConverter parsing.
            if (s != null)
                foreach (object v in Enum.GetValues(EnumType))
                    if (TextOf(v) == s) return v;
            return base.ConvertFrom(context, culture, value);
        }
    }
}
