// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): visual tree search helpers and the tap test.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class ElementTreeHelper
    {
        private const double TapTolerance = 12;

        public static T FindVisualAncestor<T>(this DependencyObject element, Predicate<DependencyObject> condition = null) where T : class
        {
            for (DependencyObject parent = GetParent(element); parent != null; parent = GetParent(parent))
            {
                if (parent is T && (condition == null || condition(parent)))
                {
                    return parent as T;
                }
            }

            return null;
        }

        public static T FindLastVisualAncestor<T>(this DependencyObject element, Predicate<DependencyObject> condition = null) where T : class
        {
            T last = null;
            for (DependencyObject parent = GetParent(element); parent != null; parent = GetParent(parent))
            {
                if (parent is T && (condition == null || condition(parent)))
                {
                    last = parent as T;
                }
            }

            return last;
        }

        public static T FindVisualDescendant<T>(this DependencyObject element, Predicate<DependencyObject> condition = null) where T : class
        {
            if (element == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T && (condition == null || condition(child)))
                {
                    return child as T;
                }

                T found = FindVisualDescendant<T>(child, condition);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>A manipulation counts as a tap when the finger moved less than a few pixels.</summary>
        public static bool IsTapGesture(this ManipulationCompletedEventArgs e)
        {
            return Math.Abs(e.TotalManipulation.Translation.X) < TapTolerance && Math.Abs(e.TotalManipulation.Translation.Y) < TapTolerance;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }

            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }

            return LogicalTreeHelper.GetParent(element);
        }
    }
}
