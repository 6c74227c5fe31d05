/*
 * User control whose content is all declared in markup; the constructor only loads it.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadTimePicker
{
    public partial class ValueFormatting : UserControl
    {
        public ValueFormatting()
        {
            InitializeComponent();
        }
    }
}
