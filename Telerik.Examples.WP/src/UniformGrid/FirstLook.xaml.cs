/*
 * Fills a uniform grid with 80 rectangles created in code, all given the same style from the
 * layout root's resources.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows.Shapes;

namespace Telerik.Examples.WP.UniformGrid
{
    public partial class FirstLook : UserControl
    {
        private readonly int rectCount = 80;

        public FirstLook()
        {
            InitializeComponent();
            for (int i = 0; i < rectCount; i++)
            {
                var rectangle = new Rectangle();
                // Hit testing is off, so the rectangles do not respond to touch.
                rectangle.IsHitTestVisible = false;
                rectangle.Style = (Style)LayoutRoot.Resources["RectangleStyle"];
                radUniformGrid.Children.Add(rectangle);
            }
        }
    }
}
