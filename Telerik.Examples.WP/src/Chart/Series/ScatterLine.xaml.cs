/*
 * User control code-behind whose constructor loads the XAML markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Series
{
    public partial class ScatterLine : UserControl
    {
        public ScatterLine()
        {
            InitializeComponent();
        }
    }
}
