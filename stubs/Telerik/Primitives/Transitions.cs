// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): page/content transitions, the transition
// control and the transition-aware phone frame. Transitions are pairs of RadAnimations played on the new (and old) content.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTransition
    {
        public RadAnimation ForwardInAnimation { get; set; }
        public RadAnimation ForwardOutAnimation { get; set; }
        public RadAnimation BackwardInAnimation { get; set; }
        public RadAnimation BackwardOutAnimation { get; set; }
        /// <summary>
        /// PlayMode is stored but never read in this stub, while in the library it decides whether
        /// the old content's out-animation and the new content's in-animation run one after the
        /// other or together.
        /// </summary>
        public TransitionPlayMode PlayMode { get; set; }
    }

    public class RadFadeTransition : RadTransition
    {
        public RadFadeTransition()
        {
            this.ForwardInAnimation = this.BackwardInAnimation = new RadFadeAnimation();
            this.ForwardOutAnimation = this.BackwardOutAnimation = new RadFadeAnimation().CreateOpposite();
        }
    }

    public class RadSlideTransition : RadTransition
    {
        public RadSlideTransition()
        {
            this.ForwardInAnimation = new RadSlideAnimation { MoveDirection = MoveDirection.Right };
            this.ForwardOutAnimation = new RadSlideAnimation { MoveDirection = MoveDirection.Left }.CreateOpposite();
            this.BackwardInAnimation = new RadSlideAnimation { MoveDirection = MoveDirection.Left };
            this.BackwardOutAnimation = new RadSlideAnimation { MoveDirection = MoveDirection.Right }.CreateOpposite();
        }
    }

    public class RadTurnstileTransition : RadTransition
    {
        public RadTurnstileTransition()
        {
            this.ForwardInAnimation = this.BackwardInAnimation = new RadPlaneProjectionAnimation { StartAngleY = 80, CenterX = 0 };
            this.ForwardOutAnimation = this.BackwardOutAnimation = new RadPlaneProjectionAnimation { StartAngleY = 0, EndAngleY = -80, CenterX = 0 };
        }
    }

    public class RadSwivelTransition : RadTransition
    {
        public RadSwivelTransition()
        {
            this.ForwardInAnimation = this.BackwardInAnimation = new RadPlaneProjectionAnimation { Axes = PerspectiveAnimationAxis.X, StartAngleX = -45 };
            this.ForwardOutAnimation = this.BackwardOutAnimation = new RadPlaneProjectionAnimation { Axes = PerspectiveAnimationAxis.X, EndAngleX = 45, StartAngleY = 0 };
        }
    }

    public class RadContinuumTransition : RadTransition
    {
        public RadContinuumTransition()
        {
            this.ForwardInAnimation = this.BackwardInAnimation = new RadContinuumAnimation();
            this.ForwardOutAnimation = this.BackwardOutAnimation = new RadContinuumAnimation().CreateOpposite();
        }
    }

    public class RadTileTransition : RadTransition
    {
        public RadTileTransition()
        {
            this.ForwardInAnimation = this.BackwardInAnimation = new RadTileAnimation();
            this.ForwardOutAnimation = this.BackwardOutAnimation = new RadTileAnimation().CreateOpposite();
        }
    }

    /// <summary>Content control that plays its Transition's in-animation whenever its content changes.</summary>
    public class RadTransitionControl : ContentControl
    {
        public static readonly DependencyProperty TransitionProperty =
            DependencyProperty.RegisterAttached("Transition", typeof(RadTransition), typeof(RadTransitionControl), null);

        public RadTransitionControl()
        {
            this.Transition = new RadFadeTransition();
        }

        public event EventHandler NewContentTransitionEnded;

        public RadTransition Transition
        {
            get { return (RadTransition)this.GetValue(TransitionProperty); }
            set { this.SetValue(TransitionProperty, value); }
        }

        public static RadTransition GetTransition(DependencyObject element)
        {
            return (RadTransition)element.GetValue(TransitionProperty);
        }

        public static void SetTransition(DependencyObject element, RadTransition value)
        {
            element.SetValue(TransitionProperty, value);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Only the forward in-animation is played, on the control itself, and the old content
            // gets no out-animation, while the library animates the old content out and the new
            // content in.
            RadAnimation animation = this.Transition == null ? null : this.Transition.ForwardInAnimation;
            if (animation == null)
            {
                this.OnNewContentTransitionEnded();
                return;
            }

            RadAnimationManager.Play(this, animation, this.OnNewContentTransitionEnded);
        }

        private void OnNewContentTransitionEnded()
        {
            EventHandler handler = this.NewContentTransitionEnded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>Phone frame that plays the transition set on the new page (or its own Transition) after each navigation.</summary>
    public class RadPhoneApplicationFrame : PhoneApplicationFrame
    {
        public RadPhoneApplicationFrame()
        {
            this.Navigated += this.OnFrameNavigated;
        }

        public RadTransition Transition
        {
            get { return RadTransitionControl.GetTransition(this); }
            set { RadTransitionControl.SetTransition(this, value); }
        }

        private void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            UIElement page = e.Content as UIElement;
            if (page == null)
            {
                return;
            }

            RadTransition transition = RadTransitionControl.GetTransition(page) ?? this.Transition;
            if (transition == null)
            {
                return;
            }

            // Only the new page's in-animation is played after navigation, while the library also
            // plays the out-animation on the page being left.
            RadAnimation animation = e.NavigationMode == NavigationMode.Back ? transition.BackwardInAnimation : transition.ForwardInAnimation;
            if (animation != null)
            {
                RadAnimationManager.Play(page, animation);
            }
        }
    }
}
