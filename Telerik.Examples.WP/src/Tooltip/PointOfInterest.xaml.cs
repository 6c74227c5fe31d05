/*
 * A user control that turns its layout root to 45 degrees on one left-button release and back on
 * the next. The constructor sets a rotation transform about the centre and a 0.3-second animation
 * of its angle. Each release starts the storyboard, and the completion handler swaps the
 * animation's From and To so that the next run goes the other way. It also exposes a
 * StrokeThickness dependency property that defaults to 3, and an Info value kept in a plain field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Telerik.Examples.WP.Tooltip
{
    public partial class PointOfInterest : UserControl
    {
        Storyboard storyboard;
        DoubleAnimation animation;

        RotateTransform rotation = new RotateTransform();

        public PointOfInterest()
        {
            InitializeComponent();

            this.LayoutRoot.RenderTransform = this.rotation;
            this.LayoutRoot.RenderTransformOrigin = new Point(0.5, 0.5);

            this.storyboard = new Storyboard();
            this.storyboard.Completed += new System.EventHandler(OnStoryboardCompleted);
            this.animation = new DoubleAnimation
            {
                Duration = System.TimeSpan.FromSeconds(0.3),
                From = 0,
                To = 45
            };

            Storyboard.SetTarget(this.animation, this.rotation);
            Storyboard.SetTargetProperty(this.animation, new PropertyPath("Angle"));
            this.storyboard.Children.Add(this.animation);
        }

        private void OnStoryboardCompleted(object sender, System.EventArgs e)
        {
            // The first run goes from 0 to 45 and the second from 45 to 0. A release before the
            // run completes restarts it in the same direction.
            var oldAngle = this.animation.From;
            this.animation.From = this.animation.To;
            this.animation.To = oldAngle;
        }

        /// <summary>
        /// The default is cast to double because the metadata default must match the registered
        /// type, and a plain integer 3 would be rejected.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(PointOfInterest), new PropertyMetadata((double)3));
        public double StrokeThickness
        {
            get { return (double)this.GetValue(StrokeThicknessProperty); }
            set { this.SetValue(StrokeThicknessProperty, value); }
        }

        object ms;
        public object Info
        {
            get { return this.ms; }
            set { this.ms = value; }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            this.storyboard.Begin();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }
    }
}
