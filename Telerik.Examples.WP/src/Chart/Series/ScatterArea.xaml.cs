/*
 * User control code-behind that just builds its XAML-declared content when constructed.
 */
using System.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Series
{
    public partial class ScatterArea : UserControl
    {
        public ScatterArea()
        {
            InitializeComponent();
        }
    }
}
