using System.Windows.Controls;
using Telerik.Examples.DataContext;

namespace Telerik.Examples.WP.RadDateTimePicker.RadDateSelector
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            // Loads the paired XAML markup; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
