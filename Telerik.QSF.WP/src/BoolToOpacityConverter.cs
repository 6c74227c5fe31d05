/*
 * Turns a bool into an opacity of 1.0 or 0.0 for bindings, and a parameter that reads as "true"
 * inverts the mapping. ConvertBack returns true only for exactly 1.0.
 */
using System;
using System.Windows.Data;

namespace Telerik.QSF.WP
{
    public class BoolToOpacityConverter : IValueConverter
    {
        public object Convert(object value,Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {

            if ((bool)value)
            { 
                // A parameter whose text equals "True" in any casing inverts the result, so true
                // gives 0 and false gives 1. A null or any other parameter leaves true as 1.
                if((parameter!=null) &&
                    (string.Equals(parameter.ToString(), bool.TrueString, StringComparison.OrdinalIgnoreCase)))
                {return 0d;}

                else { return 1d; }
            }
            else 
            { if ((parameter != null) &&
                     (string.Equals(parameter.ToString(), bool.TrueString, StringComparison.OrdinalIgnoreCase)))
                {return 1d;}

                else { return 0d; }
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((double)value == 1.0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
