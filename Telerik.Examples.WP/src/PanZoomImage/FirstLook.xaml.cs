/*
 * Code-behind for a tappable image: a tap sets IsOpen on the window control declared in the
 * markup, which opens it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Examples.WP.PanZoomImage
{
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            InitializeComponent();
        }

        private void Image_Tap(object sender, GestureEventArgs e)
        {
            this.window.IsOpen = true;
        }
    }
}
