using System;
using System.Globalization;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>Formatting of chart axis values.</summary>
    public static class Extensions
    {
        /// <summary>
        /// A value as an axis label: thousands (K), millions (M) and billions (B) shortened, at most
        /// two decimals, in the current culture.
        /// </summary>
        public static string FormatForAxis(this double Value)
        {
            if (double.IsNaN(Value) || double.IsInfinity(Value)) return string.Empty;
            double a = Math.Abs(Value);
            if (a >= 1e9) return (Value / 1e9).ToString("0.##", CultureInfo.CurrentCulture) + "B";
            if (a >= 1e6) return (Value / 1e6).ToString("0.##", CultureInfo.CurrentCulture) + "M";
            if (a >= 1e4) return (Value / 1e3).ToString("0.##", CultureInfo.CurrentCulture) + "K";
            return Value.ToString("0.##", CultureInfo.CurrentCulture);
        }
    }
}
