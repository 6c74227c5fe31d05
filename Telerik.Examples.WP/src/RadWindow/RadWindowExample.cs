/*
 * Closes every registered RadWindow instantly whenever the selection of the enclosing QSFPivot
 * changes. Derived examples register their windows with AddWindow and RemoveWindow. On Loaded the
 * control finds its pivot ancestor and subscribes to it, and on Unloaded it unsubscribes. On each
 * selection change the virtual hook runs first, then each open window is shut with its close
 * animation briefly disabled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;

namespace Telerik.Examples.WP.RadWindow
{
    public class RadWindowExample : UserControl
    {
        QSFPivot pivot;
        /// <summary>
        /// Holds the windows registered by derived classes; only these are closed on a pivot
        /// change.
        /// </summary>
        List<Telerik.Windows.Controls.RadWindow> windows = new List<Telerik.Windows.Controls.RadWindow>();

        public RadWindowExample()
        {
            // Skipped at design time, so the designer never searches for a pivot ancestor.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Loaded += new RoutedEventHandler(RadWindowExample_Loaded);
                this.Unloaded += new RoutedEventHandler(RadWindowExample_Unloaded);
            }
        }

        protected void AddWindow(Telerik.Windows.Controls.RadWindow window)
        {
            this.windows.Add(window);
        }

        protected void RemoveWindow(Telerik.Windows.Controls.RadWindow window)
        {
            this.windows.Remove(window);
        }

        protected virtual void OnClosingWindowsOnPivotSelection()
        {
        }

        void RadWindowExample_Unloaded(object sender, RoutedEventArgs e)
        {
            this.pivot.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(OnPivotSelectionChanged);
        }

        void RadWindowExample_Loaded(object sender, RoutedEventArgs e)
        {
            this.pivot = ElementTreeHelper.FindVisualAncestor<QSFPivot>(this);
            Debug.Assert(this.pivot != null);
            this.pivot.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnPivotSelectionChanged);
        }

        void OnPivotSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.OnClosingWindowsOnPivotSelection();
            foreach (Telerik.Windows.Controls.RadWindow window in this.windows)
            {
                if (window.IsOpen)
                {
                    // The close animation is swapped for RadAnimation.Empty and restored
                    // afterwards, so the window disappears at once but keeps its animation for
                    // later closes.
                    var prevCloseAnimation = window.CloseAnimation;
                    window.CloseAnimation = RadAnimation.Empty;
                    window.IsOpen = false;
                    window.CloseAnimation = prevCloseAnimation;
                }
            }
        }
    }
}
