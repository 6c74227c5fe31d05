using System;
using System.Windows;
using System.Windows.Data;

namespace Telerik.Examples.WP.JumpList.Data
{
    /// <summary>
    /// Returns the path of a mask image for the Group Picker, alternating between an even and an odd mask on each call.
    /// </summary>
    public class GroupMaskEvenOddConverter : IValueConverter
    {
        /// <summary>
        /// The result depends on call order, not on the value. The first call returns the odd mask
        /// and later calls alternate. All bindings that share one instance share this sequence.
        /// </summary>
        private bool even = false;

        #region IValueConverter Members

        /// <summary>
        /// value and parameter are ignored.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (even)
            {
                even = !even;
                return "Images/mask-even.png";
            }
            else
            {
                even = !even;
                return "Images/mask-odd.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
