/*
 * Partial user control with no logic beyond loading its XAML-defined content when constructed.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadTimePicker
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            InitializeComponent();
        }
    }
}
