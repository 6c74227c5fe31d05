/*
 * A RadListPicker subclass that adds nothing beyond a public parameterless constructor.
 */
using Telerik.Windows.Controls;
using System.Windows.Controls;
using System.Windows;

namespace Telerik.QSF.WP
{
    public class QSFListPicker : RadListPicker
    {
        public QSFListPicker() { }
    }
}
