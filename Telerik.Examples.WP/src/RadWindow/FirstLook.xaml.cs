/*
 * Simulates a connection attempt that ends either in an error window or in cancellation. Opening
 * the connecting window starts a four-second timer, and its first tick opens an error window. The
 * tick handler stops the timer, so it fires once. Closing the connecting window early stops it
 * too, so the error never appears. Dismissing the error closes both windows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class FirstLook : RadWindowExample
    {
        DispatcherTimer timer = new DispatcherTimer();

        public FirstLook()
        {
            InitializeComponent();
            timer.Interval = TimeSpan.FromSeconds(4);
            timer.Tick += new EventHandler(OnTimerTick);

            connectingWindow.WindowClosing += new EventHandler<CancelEventArgs>(ConnectingWindowClosed);

            AddWindow(connectingWindow);
            AddWindow(errorWindow);
        }

        /// <summary>
        /// Runs on the connecting window's closing event, including when ErrorOkClick closes it,
        /// and resets the progress bar.
        /// </summary>
        private void ConnectingWindowClosed(object sender, EventArgs e)
        {
            if (timer.IsEnabled)
            {
                timer.Stop();
            }
            progressBar.IsIndeterminate = false;
        }

        void ConnectClick(object sender, RoutedEventArgs e)
        {
            ConnectToXbox();
        }

        void ConnectToXbox()
        {
            progressBar.IsIndeterminate = true;
            connectingWindow.IsOpen = true;
            timer.Start();
        }

        void OnTimerTick(object sender, EventArgs e)
        {
            timer.Stop();
            ShowErrorMessage();
        }

        void ShowErrorMessage()
        {
            errorWindow.IsOpen = true;
        }

        /// <summary>
        /// Closing the connecting window raises its closing event, which stops the timer and resets
        /// the progress bar.
        /// </summary>
        void ErrorOkClick(object sender, RoutedEventArgs e)
        {
            errorWindow.IsOpen = false;
            connectingWindow.IsOpen = false;
        }
    }
}
