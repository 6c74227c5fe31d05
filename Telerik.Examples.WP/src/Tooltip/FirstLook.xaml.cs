/*
 * Code-behind for a user control whose constructor only loads its markup-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Telerik.Examples.WP.Tooltip
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            InitializeComponent();
        }
    }
}
