/*
 * Finds the nearest data context of a given type by walking up the visual tree.
 */
using System.Windows;
using System.Windows.Media;

namespace Telerik.QSF.WP
{
    public static class QSFHelper
    {
        public static T FindDataContext<T>(DependencyObject target) where T : class
        {
            // Starts at the target itself and climbs through its VisualTreeHelper parents. It
            // returns null when the target is null or no element up to the root has a data context
            // of type T.
            for (; target != null; target = VisualTreeHelper.GetParent(target))
            {
                FrameworkElement element = target as FrameworkElement;
                if (element != null && element.DataContext is T)
                {
                    return element.DataContext as T;
                }
            }

            return null;
        }
    }
}
