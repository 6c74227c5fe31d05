/*
 * Shows a move animation: the easing picker is bound to the shared easing list. Each click sets
 * the stored move animation's end point from the X and Y pickers and its easing from the picker's
 * selection, then plays it on the target element.
 */
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.QSF.WP.Helpers;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Animations
{
    public partial class Move : UserControl
    {
        public Move()
        {
            InitializeComponent();

            EasingsProvider.BindEasings(this.easingPicker);
        }

        private void btnAnimate_Click(object sender, RoutedEventArgs e)
        {
            // The animation is taken from the page resources and changed in place on every click.
            RadMoveAnimation moveAnimation = this.LayoutRoot.Resources["radMoveAnimation"] as RadMoveAnimation;
            moveAnimation.EndPoint = new Point()
            {
                X = numericMoveX.Value,
                Y = numericMoveY.Value
            };
            moveAnimation.Easing = (this.easingPicker.SelectedItem as EasingInfo).Easing;
            RadAnimationManager.Play(this.targetElement, moveAnimation);

        }

    }
}
