/*
 * Keeps one window and opens it against the left or right part of the page, or with no placement
 * target after a reset, depending on the button clicked; the close button only hides it.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class RelativePlacement : RadWindowExample
    {
        public RelativePlacement()
        {
            this.InitializeComponent();

            this.AddWindow(this.window);
        }

        private void CloseWindowClick(object sender, RoutedEventArgs e)
        {
            this.window.IsOpen = false;
        }

        private void ResetButtonClick(object sender, RoutedEventArgs e)
        {
            // A null target clears the relative placement left by an earlier left or right click.
            this.window.PlacementTarget = null;
            this.window.IsOpen = true;
        }

        private void LeftPartClick(object sender, RoutedEventArgs e)
        {
            this.window.PlacementTarget = this.leftPart;
            this.window.IsOpen = true;
        }

        private void RightPartClick(object sender, RoutedEventArgs e)
        {
            this.window.PlacementTarget = this.rightPart;
            this.window.IsOpen = true;
        }        
    }
}
