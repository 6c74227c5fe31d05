using System.Windows.Controls;
using Telerik.Examples.DataContext;

namespace Telerik.Examples.WP.RadDateTimePicker.RadDateSelector
{
    public partial class SelectorFormatting : UserControl
    {
        public SelectorFormatting()
        {
            // Builds the visual tree from the XAML; add setup code only after this call.
            this.InitializeComponent();
        }
    }
}
