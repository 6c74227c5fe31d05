/*
 * Shows a plane-projection animation. Each click reconfigures the stored animation in place: every
 * rotation starts at angle 0 and ends at the picker angle, and each centre comes from its offset
 * picker. The animation then plays on the target element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.QSF.WP.Helpers;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Animations
{
    public partial class Perspective : UserControl
    {
        public Perspective()
        {
            InitializeComponent();

            EasingsProvider.BindEasings(this.easingPicker);
        }

        private void btnAnimate_Click(object sender, RoutedEventArgs e)
        {
            RadPlaneProjectionAnimation perspectiveAnimation = this.LayoutRoot.Resources["radPerspectiveAnimation"] as RadPlaneProjectionAnimation;
            perspectiveAnimation.Easing = (this.easingPicker.SelectedItem as EasingInfo).Easing;
            perspectiveAnimation.StartAngleX = 0;
            perspectiveAnimation.EndAngleX = numericAngleX.Value;
            perspectiveAnimation.CenterX = numericOffsetX.Value;
            perspectiveAnimation.StartAngleY = 0;
            perspectiveAnimation.EndAngleY = numericAngleY.Value;
            perspectiveAnimation.CenterY = numericOffsetY.Value;
            perspectiveAnimation.StartAngleZ = 0;
            perspectiveAnimation.EndAngleZ = numericAngleZ.Value;
            perspectiveAnimation.CenterZ = numericOffsetZ.Value;
            // Setting Axes to All makes X, Y and Z animate together, not just one of them.
            perspectiveAnimation.Axes = PerspectiveAnimationAxis.All;
            RadAnimationManager.Play(this.targetElement, perspectiveAnimation);
        }



    }
}
