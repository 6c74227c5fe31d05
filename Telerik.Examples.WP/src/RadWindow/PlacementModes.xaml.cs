/*
 * Opens one window at a placement picked by the clicked button, relative to the layout root,
 * fading in on open and closing with no animation.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class PlacementModes : RadWindowExample
    {
        public PlacementModes()
        {
            this.InitializeComponent();

            {
                RadFadeAnimation animation = new RadFadeAnimation();
                animation.FillBehavior = AnimationFillBehavior.HoldEnd;
                this.window.OpenAnimation = animation;
                this.window.CloseAnimation = RadAnimation.Empty;
            }

            this.window.PlacementTarget = this.LayoutRoot;
            this.AddWindow(this.window);
        }

        private void OpenWindow_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // A button aligned Top and Left yields "TopLeft"; the case-sensitive parse throws if
            // PlacementMode has no member of that name.
            string placementModeText = button.VerticalAlignment.ToString() + button.HorizontalAlignment.ToString();
            this.window.IsOpen = false;
            this.window.Placement = (PlacementMode)System.Enum.Parse(typeof(PlacementMode), placementModeText, false);
            // Reopening on a later dispatcher pass, after the close above, lets the window open
            // again at the new placement even when it was already open.
            this.Dispatcher.BeginInvoke(() => this.window.IsOpen = true);
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.window.IsOpen = false;
        }
    }
}
