/*
 * Partial user control; InitializeComponent in the constructor creates the element tree declared
 * in its markup.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadTimeSelector
{
    public partial class SelectorFormatting : UserControl
    {
        public SelectorFormatting()
        {
            this.InitializeComponent();
        }
    }
}
