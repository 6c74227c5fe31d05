/*
 * Sets up a fade demo: the constructor fills the easing picker with the shared easing list and
 * preselects its first entry, and each button click rewrites the fade animation stored in the page
 * resources from the current picker values and plays it on the target element.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using Telerik.QSF.WP.Helpers;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Animations
{
    public partial class Fade : UserControl
    {
        public Fade()
        {
            InitializeComponent();
            List<EasingInfo> easings = EasingsProvider.GetEasings();
            easingPicker.ItemsSource = easings;
            easingPicker.SelectedItem = easings[0];
        }

        private void btnAnimate_Click(object sender, RoutedEventArgs e)
        {
            RadFadeAnimation fadeAnimation = this.LayoutRoot.Resources["radFadeAnimation"] as RadFadeAnimation;
            // Each picker value is divided by 100, so it is read as a percentage of full opacity.
            fadeAnimation.StartOpacity = numericStartOpacity.Value / 100;
            fadeAnimation.EndOpacity = numericEndOpacity.Value / 100;
            fadeAnimation.Easing = (this.easingPicker.SelectedItem as EasingInfo).Easing;
            RadAnimationManager.Play(this.targetElement, fadeAnimation);
        }
    }
}
