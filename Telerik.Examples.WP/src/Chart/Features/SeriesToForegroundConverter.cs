/*
 * Maps a chart data point to a label foreground by the name of its series. Series named "USA" and
 * "Europe" get brushes from the application resources, and any other name gets magenta.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public class SeriesToForegroundConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataPointInfo info = (DataPointInfo)value;
            // This default is a Color, not a Brush, unlike the two named cases.
            object foreground = Colors.Magenta;

            // The == comparison is ordinal and case-sensitive, so "usa" falls through to the
            // magenta default.
            if (info.Series.Name == "USA")
            {
                foreground = this.GetUSAColor();
            }
            else if (info.Series.Name == "Europe")
            {
                foreground = this.GetEuropeColor();
            }
            return foreground;
        }

        /// <summary>
        /// One-way only: binding a value back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Virtual, like GetEuropeColor, so a subclass can supply other brushes without changing
        /// Convert.
        /// </summary>
        protected virtual Brush GetUSAColor()
        {
            return (Brush)Application.Current.Resources["PhoneForegroundBrush"];
        }

        protected virtual Brush GetEuropeColor()
        {
            // Uses as, so a resource that is not a Brush yields null here, whereas the cast in
            // GetUSAColor throws.
            return (Application.Current.Resources["Series2Brush"] as Brush);
        }
    }
}
