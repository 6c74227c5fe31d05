// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): RadAnimation family, played with plain WPF
// double animations on the target's opacity, size and render transforms (plane projection is approximated by rotate and scale).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Telerik.Windows.Controls
{
    public abstract class RadAnimation
    {
        public static readonly RadAnimation Empty = new RadAnimationGroup();

        protected RadAnimation()
        {
            this.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            this.FillBehavior = AnimationFillBehavior.HoldEnd;
            this.RepeatBehavior = new RepeatBehavior(1);
        }

        public Duration Duration { get; set; }
        public IEasingFunction Easing { get; set; }
        public AnimationFillBehavior FillBehavior { get; set; }
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }

        public virtual RadAnimation Clone()
        {
            return (RadAnimation)this.MemberwiseClone();
        }

        /// <summary>The same animation played backwards (start and end swapped).</summary>
        public virtual RadAnimation CreateOpposite()
        {
            return this.Clone();
        }

        internal abstract void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts);

        internal DoubleAnimation Double(double? from, double to)
        {
            return new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = this.Duration,
                EasingFunction = this.Easing,
                AutoReverse = this.AutoReverse,
                RepeatBehavior = this.RepeatBehavior,
                FillBehavior = this.FillBehavior == AnimationFillBehavior.Stop ? System.Windows.Media.Animation.FillBehavior.Stop : System.Windows.Media.Animation.FillBehavior.HoldEnd
            };
        }

        internal static T GetTransform<T>(UIElement target) where T : Transform, new()
        {
            TransformGroup group = target.RenderTransform as TransformGroup;
            if (group == null || !group.Children.OfType<ScaleTransform>().Any())
            {
                group = new TransformGroup();
                if (target.RenderTransform != null && target.RenderTransform != Transform.Identity)
                {
                    group.Children.Add(target.RenderTransform);
                }

                group.Children.Add(new ScaleTransform());
                group.Children.Add(new RotateTransform());
                group.Children.Add(new TranslateTransform());
                target.RenderTransform = group;
                target.RenderTransformOrigin = new Point(0.5, 0.5);
            }

            return group.Children.OfType<T>().Last();
        }

        internal static Tuple<Animatable, DependencyProperty, AnimationTimeline> Part(Animatable owner, DependencyProperty property, AnimationTimeline timeline)
        {
            return Tuple.Create(owner, property, timeline);
        }
    }

    public class RadAnimationGroup : RadAnimation
    {
        private Collection<RadAnimation> children = new Collection<RadAnimation>();

        // Read-only, so that XAML fills it as a collection.
        public Collection<RadAnimation> Children
        {
            get { return this.children; }
        }

        public override RadAnimation Clone()
        {
            RadAnimationGroup copy = (RadAnimationGroup)base.Clone();
            copy.children = new Collection<RadAnimation>(this.Children.Select(child => child.Clone()).ToList());
            return copy;
        }

        public override RadAnimation CreateOpposite()
        {
            RadAnimationGroup copy = (RadAnimationGroup)base.Clone();
            copy.children = new Collection<RadAnimation>(this.Children.Select(child => child.CreateOpposite()).ToList());
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            foreach (RadAnimation child in this.Children)
            {
                child.Collect(target, parts);
            }
        }
    }

    public class RadFadeAnimation : RadAnimation
    {
        public RadFadeAnimation()
        {
            this.StartOpacity = 0;
            this.EndOpacity = 1;
        }

        public double? StartOpacity { get; set; }
        public double EndOpacity { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadFadeAnimation copy = (RadFadeAnimation)this.Clone();
            copy.StartOpacity = this.EndOpacity;
            copy.EndOpacity = this.StartOpacity ?? 1;
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            parts.Add(Part(null, UIElement.OpacityProperty, this.Double(this.StartOpacity, this.EndOpacity)));
        }
    }

    public class RadMoveAnimation : RadAnimation
    {
        public Point? StartPoint { get; set; }
        public Point EndPoint { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadMoveAnimation copy = (RadMoveAnimation)this.Clone();
            copy.StartPoint = this.EndPoint;
            copy.EndPoint = this.StartPoint ?? new Point();
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            TranslateTransform move = GetTransform<TranslateTransform>(target);
            parts.Add(Part(move, TranslateTransform.XProperty, this.Double(this.StartPoint?.X, this.EndPoint.X)));
            parts.Add(Part(move, TranslateTransform.YProperty, this.Double(this.StartPoint?.Y, this.EndPoint.Y)));
        }
    }

    public class RadScaleAnimation : RadAnimation
    {
        public RadScaleAnimation()
        {
            this.StartScaleX = this.StartScaleY = 0;
            this.EndScaleX = this.EndScaleY = 1;
        }

        public double? StartScaleX { get; set; }
        public double? StartScaleY { get; set; }
        public double EndScaleX { get; set; }
        public double EndScaleY { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadScaleAnimation copy = (RadScaleAnimation)this.Clone();
            copy.StartScaleX = this.EndScaleX;
            copy.StartScaleY = this.EndScaleY;
            copy.EndScaleX = this.StartScaleX ?? 1;
            copy.EndScaleY = this.StartScaleY ?? 1;
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            ScaleTransform scale = GetTransform<ScaleTransform>(target);
            parts.Add(Part(scale, ScaleTransform.ScaleXProperty, this.Double(this.StartScaleX, this.EndScaleX)));
            parts.Add(Part(scale, ScaleTransform.ScaleYProperty, this.Double(this.StartScaleY, this.EndScaleY)));
        }
    }

    /// <summary>Slides the target in from the side MoveDirection names; the opposite slides it out there.</summary>
    public class RadSlideAnimation : RadAnimation
    {
        private bool slideOut;

        public MoveDirection MoveDirection { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadSlideAnimation copy = (RadSlideAnimation)this.Clone();
            copy.slideOut = !this.slideOut;
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            Size size = target.RenderSize;
            bool horizontal = this.MoveDirection == MoveDirection.Left || this.MoveDirection == MoveDirection.LeftIn || this.MoveDirection == MoveDirection.Right || this.MoveDirection == MoveDirection.RightIn;
            double sign = this.MoveDirection == MoveDirection.Left || this.MoveDirection == MoveDirection.LeftIn || this.MoveDirection == MoveDirection.Top || this.MoveDirection == MoveDirection.TopIn ? -1 : 1;
            double offset = sign * (horizontal ? size.Width : size.Height);
            TranslateTransform move = GetTransform<TranslateTransform>(target);
            parts.Add(Part(move, horizontal ? TranslateTransform.XProperty : TranslateTransform.YProperty, this.slideOut ? this.Double(0, offset) : this.Double(offset, 0)));
        }
    }

    /// <summary>WPF has no plane projection: the Z angle rotates, the X and Y angles shrink the other axis by their cosine.</summary>
    public class RadPlaneProjectionAnimation : RadAnimation
    {
        public RadPlaneProjectionAnimation()
        {
            this.Axes = PerspectiveAnimationAxis.Y;
            this.StartAngleY = 90;
            this.CenterX = this.CenterY = 0.5;
        }

        public PerspectiveAnimationAxis Axes { get; set; }
        public double StartAngleX { get; set; }
        public double StartAngleY { get; set; }
        public double StartAngleZ { get; set; }
        public double EndAngleX { get; set; }
        public double EndAngleY { get; set; }
        public double EndAngleZ { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double CenterZ { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadPlaneProjectionAnimation copy = (RadPlaneProjectionAnimation)this.Clone();
            copy.StartAngleX = this.EndAngleX; copy.EndAngleX = this.StartAngleX;
            copy.StartAngleY = this.EndAngleY; copy.EndAngleY = this.StartAngleY;
            copy.StartAngleZ = this.EndAngleZ; copy.EndAngleZ = this.StartAngleZ;
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            // CenterZ is ignored, and CenterX and CenterY only set the render origin, so there is
            // no depth as a real plane projection has. With the defaults, a Y angle of 90 gives a
            // horizontal scale of 0 (edge-on) and an angle of 0 gives 1.
            target.RenderTransformOrigin = new Point(this.CenterX, this.CenterY);
            ScaleTransform scale = GetTransform<ScaleTransform>(target);
            if (this.Axes == PerspectiveAnimationAxis.Y || this.Axes == PerspectiveAnimationAxis.All)
            {
                parts.Add(Part(scale, ScaleTransform.ScaleXProperty, this.Double(Cos(this.StartAngleY), Cos(this.EndAngleY))));
            }

            if (this.Axes == PerspectiveAnimationAxis.X || this.Axes == PerspectiveAnimationAxis.All)
            {
                parts.Add(Part(scale, ScaleTransform.ScaleYProperty, this.Double(Cos(this.StartAngleX), Cos(this.EndAngleX))));
            }

            if (this.Axes == PerspectiveAnimationAxis.Z || this.Axes == PerspectiveAnimationAxis.All)
            {
                parts.Add(Part(GetTransform<RotateTransform>(target), RotateTransform.AngleProperty, this.Double(this.StartAngleZ, this.EndAngleZ)));
            }
        }

        private static double Cos(double degrees)
        {
            return Math.Abs(Math.Cos(degrees * Math.PI / 180));
        }
    }

    public class RadResizeAnimation : RadAnimation
    {
        public Size? StartSize { get; set; }
        public Size? EndSize { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadResizeAnimation copy = (RadResizeAnimation)this.Clone();
            copy.StartSize = this.EndSize;
            copy.EndSize = this.StartSize;
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            Size end = this.EndSize ?? target.RenderSize;
            parts.Add(Part(null, FrameworkElement.WidthProperty, this.Double(this.StartSize?.Width, end.Width)));
            parts.Add(Part(null, FrameworkElement.HeightProperty, this.Double(this.StartSize?.Height, end.Height)));
        }
    }

    public class RadResizeHeightAnimation : RadAnimation
    {
        public double? StartHeight { get; set; }
        public double EndHeight { get; set; }

        public override RadAnimation CreateOpposite()
        {
            RadResizeHeightAnimation copy = (RadResizeHeightAnimation)this.Clone();
            copy.StartHeight = this.EndHeight;
            copy.EndHeight = this.StartHeight ?? 0;
            return copy;
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            parts.Add(Part(null, FrameworkElement.HeightProperty, this.Double(this.StartHeight, this.EndHeight)));
        }
    }

    /// <summary>Page-transition animations: the element named by the attached properties moves in with a short fade.</summary>
    public class RadContinuumAnimation : RadMoveAnimation
    {
        /// <summary>
        /// The ContinuumElement and HeaderElement values are never read in this stub. Collect moves
        /// and fades the whole target: it slides up 40 pixels into place while opacity goes from 0
        /// to 1. The library instead uses these attached values to choose which elements take part
        /// in the page transition.
        /// </summary>
        public static readonly DependencyProperty ContinuumElementProperty = DependencyProperty.RegisterAttached("ContinuumElement", typeof(object), typeof(RadContinuumAnimation), null);
        public static readonly DependencyProperty HeaderElementProperty = DependencyProperty.RegisterAttached("HeaderElement", typeof(object), typeof(RadContinuumAnimation), null);

        public RadContinuumAnimation()
        {
            this.StartPoint = new Point(0, 40);
        }

        internal override void Collect(UIElement target, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts)
        {
            base.Collect(target, parts);
            parts.Add(Part(null, UIElement.OpacityProperty, this.Double(0, 1)));
        }
    }

    public class RadSlideContinuumAnimation : RadContinuumAnimation
    {
        public static readonly DependencyProperty ApplicationHeaderElementProperty = DependencyProperty.RegisterAttached("ApplicationHeaderElement", typeof(object), typeof(RadSlideContinuumAnimation), null);
    }

    public class RadTileAnimation : RadScaleAnimation
    {
        /// <summary>
        /// ContainerToAnimate is never read here, so the scale always acts on the target passed to
        /// Play. In the library, this attached value names the container the tile animation works
        /// on.
        /// </summary>
        public static readonly DependencyProperty ContainerToAnimateProperty = DependencyProperty.RegisterAttached("ContainerToAnimate", typeof(object), typeof(RadTileAnimation), null);
    }

    public static class RadAnimationManager
    {
        private static readonly Dictionary<Tuple<UIElement, RadAnimation>, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>>> running =
            new Dictionary<Tuple<UIElement, RadAnimation>, List<Tuple<Animatable, DependencyProperty, AnimationTimeline>>>();

        public static void Play(UIElement target, RadAnimation animation)
        {
            Play(target, animation, null);
        }

        /// <summary>Starts every part of the animation; completed runs once the longest part ends (at once for an empty animation).</summary>
        public static void Play(UIElement target, RadAnimation animation, Action completed)
        {
            var parts = new List<Tuple<Animatable, DependencyProperty, AnimationTimeline>>();
            animation.Collect(target, parts);
            running[Tuple.Create(target, animation)] = parts;
            AnimationTimeline longest = parts.OrderByDescending(p => p.Item3.Duration.HasTimeSpan ? p.Item3.Duration.TimeSpan : TimeSpan.Zero).Select(p => p.Item3).FirstOrDefault();
            if (longest == null)
            {
                completed?.Invoke();
                return;
            }

            if (completed != null)
            {
                longest.Completed += (sender, e) => completed();
            }

            foreach (var part in parts)
            {
                if (part.Item1 != null)
                {
                    part.Item1.BeginAnimation(part.Item2, part.Item3);
                }
                else
                {
                    target.BeginAnimation(part.Item2, part.Item3);
                }
            }
        }

        public static void Stop(UIElement target, RadAnimation animation)
        {
            var key = Tuple.Create(target, animation);
            List<Tuple<Animatable, DependencyProperty, AnimationTimeline>> parts;
            if (!running.TryGetValue(key, out parts))
            {
                return;
            }

            running.Remove(key);
            foreach (var part in parts)
            {
                if (part.Item1 != null)
                {
                    part.Item1.BeginAnimation(part.Item2, null);
                }
                else
                {
                    target.BeginAnimation(part.Item2, null);
                }
            }
        }
    }
}
