/*
 * Lets the user drag an open window around the page by adding each manipulation's translation to
 * its offsets, and close it with a tap. The show button hides itself while the window is open, and
 * the WindowClosed handler brings it back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class LocationOffsets : RadWindowExample
    {
        public LocationOffsets()
        {
            InitializeComponent();
            window.WindowClosed += new EventHandler<WindowClosedEventArgs>(WindowClosed);
            AddWindow(window);
        }       

        void WindowClosed(object sender, EventArgs e)
        {
            showWindowButton.Visibility = Visibility.Visible;
        }

        void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Deltas are incremental, so adding them accumulates the drag: moves of (5,2) then
            // (3,-1) shift the window by (8,1).
            Point delta = (Point)e.DeltaManipulation.Translation;
            window.HorizontalOffset += delta.X;
            window.VerticalOffset += delta.Y;            
        }

        void ShowWindowClick(object sender, RoutedEventArgs e)
        {
            var source = sender as Button;
            source.Visibility = Visibility.Collapsed;
            window.IsOpen = true;
        }

        void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
             // no translation means a tap rather than a drag, so close the window
            if ((Point)e.TotalManipulation.Translation == emptyPoint)
            {
                window.IsOpen = false;
            }
        }

        /// <summary>
        /// Compared exactly, so any nonzero total movement counts as a drag and leaves the window
        /// open.
        /// </summary>
        Point emptyPoint = new Point(0, 0);        
    }
}
