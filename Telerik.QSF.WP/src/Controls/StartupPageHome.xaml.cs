/*
 * Code-behind that only loads the control's XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Telerik.QSF.WP.Controls
{
    public partial class StartupPageHome : UserControl
    {
        public StartupPageHome()
        {
            InitializeComponent();
        }
    }
}
