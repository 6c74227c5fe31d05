/*
 * Constructing the control runs InitializeComponent, which builds the UI declared in its XAML.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadTimeSelector
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            this.InitializeComponent();
        }
    }
}
