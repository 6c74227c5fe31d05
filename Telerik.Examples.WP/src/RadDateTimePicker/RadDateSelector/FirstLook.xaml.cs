/*
 * User control whose constructor only loads its layout, declared in markup, through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadDateSelector
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            this.InitializeComponent();
        }
    }
}
