/*
 * Logs each opening, opened, closing and closed event of a window into a scrolling text log, and
 * lets two check boxes veto opening or closing. Cancellable events go through SetCancelEventText,
 * which sets the cancel flag and tags the entry. SetEventText then appends the line and scrolls
 * down.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class Events : RadWindowExample
    {
        public Events()
        {          
            InitializeComponent();
            AddWindow(window);
        }

        /// <summary>
        /// Starts at 1 and grows with every logged line. Multiplied by the font size it estimates
        /// the scroll offset: with font size 20, the third line scrolls to 60.
        /// </summary>
        private int eventCount = 1;

        void OnWindowOpening(object sender, CancelEventArgs e)
        {
            SetCancelEventText("Window Opening", e, cancelOpening.IsChecked);
        }

        private void OnWindowOpened(object sender, EventArgs e)
        {
            SetEventText("Window Opened");
        }

        void OnWindowClosing(object sender, CancelEventArgs e)
        {
            SetCancelEventText("Window Closing", e, cancelClosing.IsChecked);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            SetEventText("Window Closed");
        }

        void OnToggleClick(object sender, RoutedEventArgs e)
        {
            window.IsOpen = !window.IsOpen;
        }

        private void SetEventText(string text)
        {
            eventLog.Text += text + Environment.NewLine;
            scrollViewer.ScrollToVerticalOffset(eventLog.FontSize * eventCount++);
        }

        /// <summary>
        /// Clears the cancel-closing option after the base handling, so a leftover check does not
        /// keep vetoing later closes.
        /// </summary>
        protected override void OnClosingWindowsOnPivotSelection()
        {
            base.OnClosingWindowsOnPivotSelection();
            cancelClosing.IsChecked = false;
        }

        private void SetCancelEventText(string text, CancelEventArgs e, bool? shouldCancel)
        {
            // A check box in the null state counts as not cancelling.
            e.Cancel = shouldCancel ?? false;
            if (e.Cancel)
            {
                text += " - Cancelled!";
            }
            SetEventText(text);
        }
    }
}
