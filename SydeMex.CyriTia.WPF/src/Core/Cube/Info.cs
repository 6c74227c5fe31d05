using System;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Type tests and name helpers shared by the desktop data engine.
    /// </summary>
    public static class Info
    {
        /// <summary>Separates column names in index key and relation column lists.</summary>
        public const string rsFieldSeparator = ";";

        /// <summary>Name of the index built on a table's primary key.</summary>
        public const string rsPrimaryIndexName = "PrimaryIndex";

        public static bool IsString(Type t)
        {
            return t == typeof(string) || t == typeof(char);
        }

        public static bool IsFloat(Type t)
        {
            return t == typeof(double) || t == typeof(float);
        }

        public static bool IsInteger(Type t)
        {
            return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte);
        }

        public static bool IsDecimal(Type t)
        {
            return t == typeof(decimal);
        }

        public static bool IsNumeric(Type t)
        {
            return IsFloat(t) || IsInteger(t) || IsDecimal(t);
        }

        public static bool IsDateTime(Type t)
        {
            return t == typeof(DateTime);
        }

        /// <summary>
        /// Returns the next name of a list separated by rsFieldSeparator, starting at index, and
        /// moves index past it. Names are trimmed; an empty string means the list is used up.
        /// </summary>
        public static string ExtractWord(string s, ref int index)
        {
            if (s == null || index >= s.Length) return "";
            int stop = s.IndexOf(rsFieldSeparator, index, StringComparison.Ordinal);
            if (stop < 0) stop = s.Length;
            string result = s.Substring(index, stop - index).Trim();
            index = stop + rsFieldSeparator.Length;
            return result;
        }

        /// <summary>
        /// Splits "Table.Field" at its last dot. False when the name holds no table part.
        /// </summary>
        public static bool SplitFieldName(string FullName, out string TableName, out string FieldName)
        {
            int i = FullName == null ? -1 : FullName.LastIndexOf('.');
            if (i <= 0)
            {
                TableName = null;
                FieldName = FullName;
                return false;
            }
            TableName = FullName.Substring(0, i);
            FieldName = FullName.Substring(i + 1);
            return true;
        }

        /// <summary>
        /// Maps a column type to the type its aggregated values take: floats to Double, integers to
        /// Int64, Decimal stays; other types are kept.
        /// </summary>
        public static Type NormilizeType(Type t)
        {
            if (IsFloat(t)) return typeof(double);
            if (IsInteger(t)) return typeof(long);
            return t;
        }

        public static object NormilizeObjectType(object o)
        {
            if (o == null) return null;
            Type t = o.GetType();
            if (IsFloat(t)) return Convert.ToDouble(o);
            if (IsInteger(t)) return Convert.ToInt64(o);
            return o;
        }

        /// <summary>True when the value passes the measure filter's condition (numbers compared as numbers, other values as text).</summary>
        public static bool MeetsMeasureFilter(object Value, Type DataType, TMeasureFilter Filter)
        {
            return MeetsCondition(Value, DataType, Filter.FilterCondition, Filter.FirstValue, Filter.SecondValue);
        }

        internal static bool MeetsCondition(object Value, Type DataType, TOLAPFilterCondition Condition, string First, string Second)
        {
            if (Value == null) return false;
            int c1, c2 = 0;
            if (IsNumeric(DataType ?? Value.GetType()) || Value is double)
            {
                double v = Convert.ToDouble(Value), a, b = 0;
                if (!TryNumber(First, out a)) return true;
                TryNumber(Second, out b);
                c1 = v.CompareTo(a);
                c2 = v.CompareTo(b);
            }
            else
            {
                string v = Convert.ToString(Value);
                switch (Condition)
                {
                    case TOLAPFilterCondition.fcStartsWith: return v.StartsWith(First ?? "", StringComparison.CurrentCultureIgnoreCase);
                    case TOLAPFilterCondition.fcNotStartsWith: return !v.StartsWith(First ?? "", StringComparison.CurrentCultureIgnoreCase);
                    case TOLAPFilterCondition.fcEndsWith: return v.EndsWith(First ?? "", StringComparison.CurrentCultureIgnoreCase);
                    case TOLAPFilterCondition.fcNotEndsWith: return !v.EndsWith(First ?? "", StringComparison.CurrentCultureIgnoreCase);
                    case TOLAPFilterCondition.fcContains: return v.IndexOf(First ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0;
                    case TOLAPFilterCondition.fcNotContains: return v.IndexOf(First ?? "", StringComparison.CurrentCultureIgnoreCase) < 0;
                }
                c1 = string.Compare(v, First, StringComparison.CurrentCultureIgnoreCase);
                c2 = string.Compare(v, Second, StringComparison.CurrentCultureIgnoreCase);
            }
            switch (Condition)
            {
                case TOLAPFilterCondition.fcEqual: return c1 == 0;
                case TOLAPFilterCondition.fcNotEqual: return c1 != 0;
                case TOLAPFilterCondition.fcLess: return c1 < 0;
                case TOLAPFilterCondition.fcNotLess: return c1 >= 0;
                case TOLAPFilterCondition.fcGreater: return c1 > 0;
                case TOLAPFilterCondition.fcNotGreater: return c1 <= 0;
                case TOLAPFilterCondition.fcBetween: return c1 >= 0 && c2 <= 0;
                case TOLAPFilterCondition.fcNotBetween: return c1 < 0 || c2 > 0;
                default: return true;
            }
        }

        private static bool TryNumber(string s, out double d)
        {
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)
                || double.TryParse(s, out d);
        }
    }
}
