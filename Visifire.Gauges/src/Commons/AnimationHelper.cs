using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Visifire.Commons
{
    /// <summary>
    /// Adds key frame animations to a storyboard. Times are in seconds; key frame times are fractions of the duration.
    /// The animations stop holding their end value when done, so the positions callers set afterwards take effect.
    /// </summary>
    internal static class AnimationHelper
    {
        internal static void ApplyOpacityAnimation(UIElement element, FrameworkElement parent, Storyboard storyboard, double beginTime, double duration, double from, double to)
        {
            AddAnimation(element, "Opacity", storyboard, beginTime, duration, new double[] { 0, 1 }, new double[] { from, to });
        }

        internal static void ApplyPropertyAnimation(DependencyObject target, string property, FrameworkElement parent, Storyboard storyboard, double beginTime, double duration, double[] frameTimes, double[] values)
        {
            AddAnimation(target, property, storyboard, beginTime, duration, frameTimes, values);
        }

        /// <summary>
        /// Moves (and turns) an element along a path given as parallel lists; an empty property name or a null list is skipped.
        /// </summary>
        internal static void ApplyPropertyAnimation(DependencyObject target, string leftProperty, string topProperty, string angleProperty, FrameworkElement parent, Storyboard storyboard, double beginTime, double duration, DoubleCollection frameTimes, DoubleCollection leftValues, DoubleCollection topValues, DoubleCollection angleValues)
        {
            AddAnimation(target, leftProperty, storyboard, beginTime, duration, frameTimes, leftValues);
            AddAnimation(target, topProperty, storyboard, beginTime, duration, frameTimes, topValues);
            AddAnimation(target, angleProperty, storyboard, beginTime, duration, frameTimes, angleValues);
        }

        private static void AddAnimation(DependencyObject target, string property, Storyboard storyboard, double beginTime, double duration, IList<double> frameTimes, IList<double> values)
        {
            if (string.IsNullOrEmpty(property) || values == null)
                return;

            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            animation.BeginTime = TimeSpan.FromSeconds(beginTime);
            animation.FillBehavior = FillBehavior.Stop;

            for (int i = 0; i < values.Count && i < frameTimes.Count; i++)
                animation.KeyFrames.Add(new LinearDoubleKeyFrame(values[i], KeyTime.FromTimeSpan(TimeSpan.FromSeconds(frameTimes[i] * duration))));

            // A rotation is animated on the element's RotateTransform itself.
            if (property == "(RotateTransform.Angle)")
            {
                Storyboard.SetTarget(animation, ((UIElement)target).RenderTransform);
                Storyboard.SetTargetProperty(animation, new PropertyPath(RotateTransform.AngleProperty));
            }
            else
            {
                Storyboard.SetTarget(animation, target);
                Storyboard.SetTargetProperty(animation, new PropertyPath(GetProperty(property)));
            }

            storyboard.Children.Add(animation);
        }

        private static DependencyProperty GetProperty(string property)
        {
            switch (property)
            {
                case "(Canvas.Left)":
                    return Canvas.LeftProperty;
                case "(Canvas.Top)":
                    return Canvas.TopProperty;
                case "Opacity":
                    return UIElement.OpacityProperty;
                default:
                    throw new ArgumentException("Property " + property + " cannot be animated.", "property");
            }
        }
    }
}
