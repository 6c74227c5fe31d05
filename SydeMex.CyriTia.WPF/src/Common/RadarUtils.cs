using System;
using System.Globalization;
using System.Resources;
using System.Windows.Media.Imaging;

namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>
    /// Shared helpers: the string table (GetResStr), the menu images (GetImage), value formatting
    /// and the date parts of BI (time intelligence) hierarchies.
    /// </summary>
    public static class RadarUtils
    {
        /// <summary>Product ID that the desktop cube (SydeMex.CyriTia.WPF.Desktop) reports.</summary>
        public const string rsWpfDesktop = "SydeMex.CyriTia.WPF.Desktop";

        // Read straight from the manifest stream: a ResourceManager reads the assembly's attributes,
        // and on Mono the WPF ThemeInfo attribute among them fails to load.
        private static ResourceSet fStrings;

        /// <summary>The text of a key of the string table; an unknown key comes back as it is.</summary>
        public static string GetResStr(string key)
        {
            if (fStrings == null)
                fStrings = new ResourceSet(typeof(RadarUtils).Assembly.GetManifestResourceStream("SydeMex.CyriTia.WPF.Properties.Strings.resources"));
            return fStrings.GetString(key) ?? key;
        }

        /// <summary>
        /// A 16x16 image of images/NAME.png of this assembly, or of the assembly named
        /// SydeMex.CyriTia.WPF + suffix (".Grid" for the grid assembly).
        /// </summary>
        public static System.Windows.Controls.Image GetImage(string name, string suffix)
        {
            Uri uri = new Uri("pack://application:,,,/SydeMex.CyriTia.WPF" + suffix + ";component/images/" + name + ".png");
            return new System.Windows.Controls.Image { Source = new BitmapImage(uri), Width = 16, Height = 16 };
        }

        public static bool IsNumeric(object value)
        {
            if (value == null || value is DBNull || value is bool) return false;
            if (value is IConvertible && !(value is string) && !(value is char) && !(value is DateTime)) return true;
            double d;
            return value is string && double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
        }

        /// <summary>
        /// Formats a cell value. The format is a named format (Currency, Percent, Standard, Fixed,
        /// General Number, Scientific, Short Date, Long Date, Yes/No, True/False, On/Off) or a .NET
        /// format string; when it is empty the second format is used. Currency uses the currency
        /// format when one is given. A null value gives emptyValue.
        /// </summary>
        public static string InternalFormatValue(object value, string format, string formatString, string currencyFormat, string emptyValue)
        {
            if (value == null || value is DBNull) return emptyValue;
            if (string.IsNullOrEmpty(format)) format = formatString;
            if (string.IsNullOrEmpty(format)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            string f;
            switch (format.Trim().ToLowerInvariant())
            {
                case "currency": f = string.IsNullOrEmpty(currencyFormat) ? "C" : currencyFormat; break;
                case "percent": f = "P"; break;
                case "standard": f = "N"; break;
                case "fixed": f = "F"; break;
                case "general number": f = "G"; break;
                case "scientific": f = "E"; break;
                case "short date": f = "d"; break;
                case "long date": f = "D"; break;
                case "yes/no": return IsTrue(value) ? "Yes" : "No";
                case "true/false": return IsTrue(value) ? "True" : "False";
                case "on/off": return IsTrue(value) ? "On" : "Off";
                default: f = format; break;
            }
            IFormattable fv = value as IFormattable;
            return fv != null ? fv.ToString(f, CultureInfo.CurrentCulture) : value.ToString();
        }

        private static bool IsTrue(object value)
        {
            return IsNumeric(value) ? Convert.ToDouble(value, CultureInfo.CurrentCulture) != 0 : Convert.ToBoolean(value);
        }

        /// <summary>Shortens text longer than cut to its first cut characters and "..."; true when it did.</summary>
        public static bool CutText(string text, int cut, out string result)
        {
            result = text;
            if (text == null || cut <= 0 || text.Length <= cut) return false;
            result = text.Substring(0, cut) + "...";
            return true;
        }

        /// <summary>
        /// The mask for the names of a BI date part: a composite format where {0} is the number of
        /// the part and {1} the date.
        /// </summary>
        public static string GetBIFormatMask(TBIMembersType type)
        {
            switch (type)
            {
                case TBIMembersType.bimtHalfYear: return "H{0}";
                case TBIMembersType.bimtQuarter: return "Q{0}";
                case TBIMembersType.bimtWeek: return "W{0}";
                case TBIMembersType.bimtMonthShort: return "{1:MMM}";
                case TBIMembersType.bimtMonthLong: return "{1:MMMM}";
                case TBIMembersType.bimtWeekDayShort: return "{1:ddd}";
                case TBIMembersType.bimtWeekDayLong: return "{1:dddd}";
                case TBIMembersType.bimtNone:
                case TBIMembersType.mtAttribute: return "{1}";
                default: return "{0}";
            }
        }

        /// <summary>The number (rank) and the name of the BI date part of a date.</summary>
        public static void DateToMemberName(DateTime date, TBIMembersType type, out double memberValue, out string memberName)
        {
            switch (type)
            {
                case TBIMembersType.bimtYear: memberValue = date.Year; break;
                case TBIMembersType.bimtHalfYear: memberValue = (date.Month - 1) / 6 + 1; break;
                case TBIMembersType.bimtQuarter: memberValue = (date.Month - 1) / 3 + 1; break;
                case TBIMembersType.bimtMonthNumber:
                case TBIMembersType.bimtMonthShort:
                case TBIMembersType.bimtMonthLong: memberValue = date.Month; break;
                case TBIMembersType.bimtWeek:
                    memberValue = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date,
                        CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
                    break;
                case TBIMembersType.bimtWeekDayShort:
                case TBIMembersType.bimtWeekDayLong:
                    memberValue = ((int)date.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7 + 1;
                    break;
                case TBIMembersType.bimtMonthDay: memberValue = date.Day; break;
                case TBIMembersType.bimtYearDay: memberValue = date.DayOfYear; break;
                case TBIMembersType.bimtHour: memberValue = date.Hour; break;
                case TBIMembersType.bimtMinute: memberValue = date.Minute; break;
                case TBIMembersType.bimtSecond: memberValue = date.Second; break;
                default: memberValue = date.ToOADate(); break;
            }
            memberName = string.Format(CultureInfo.CurrentCulture, GetBIFormatMask(type), memberValue, date);
        }
    }
}
