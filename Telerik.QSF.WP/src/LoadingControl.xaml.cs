/*
 * A loading overlay that callers drive directly. They start and stop the LoadingAnimation
 * storyboard from the control's resources, set the info text, and show or collapse LoadingVisual
 * separately from the animation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Telerik.QSF.WP
{
    public partial class LoadingControl : UserControl
    {
        public LoadingControl()
        {
            this.InitializeComponent();
        }

        public void StartLoading()
        {
            // The storyboard is looked up by key on every call, so StartLoading and StopLoading
            // act on the same resource instance.
            Storyboard loadingStoryboard = Resources["LoadingAnimation"] as Storyboard;
            loadingStoryboard.Begin();
        }

        public void StopLoading()
        {
            Storyboard loadingStoryboard = Resources["LoadingAnimation"] as Storyboard;
            loadingStoryboard.Stop();
        }

        public void SetInfoText(string text)
        {
            InfoText.Text = text;
        }

        public void HideLoadingIndicator()
        {
            LoadingVisual.Visibility = Visibility.Collapsed;
        }

        public void ShowLoadingIndicator()
        {
            LoadingVisual.Visibility = Visibility.Visible;
        }
    }
}
