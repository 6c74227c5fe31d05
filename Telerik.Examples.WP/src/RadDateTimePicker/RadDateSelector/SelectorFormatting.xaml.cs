/*
 * Code-behind for a user control; construction just builds the visual tree defined in its markup.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadDateSelector
{
    public partial class SelectorFormatting : UserControl
    {
        public SelectorFormatting()
        {
            this.InitializeComponent();
        }
    }
}
