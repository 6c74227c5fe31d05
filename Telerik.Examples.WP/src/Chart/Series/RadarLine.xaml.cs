/*
 * User control code-behind whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Series
{
    public partial class RadarLine : UserControl
    {
        public RadarLine()
        {
            InitializeComponent();
        }
    }
}
