/*
 * Code-behind with no logic: the constructor calls InitializeComponent so the controls declared in
 * markup exist.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.RadDateTimePicker.RadTimePicker
{
    public partial class SelectorFormatting : UserControl
    {
        public SelectorFormatting()
        {
            InitializeComponent();
        }
    }
}
