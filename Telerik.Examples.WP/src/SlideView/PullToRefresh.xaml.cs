/*
 * Shows photos from the FiveHundredPxAPI fresh category in a slide view, adding one page of
 * results each time a pull-to-refresh is requested. The Loaded handler subscribes to the API's
 * static RequestFailed event and makes the first request only when the collection is empty;
 * Unloaded removes the subscription. When no network is available, or a request fails, the content
 * is hidden and a message is shown instead.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using Telerik.Examples.Data;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.SlideView
{
    public partial class PullToRefresh : UserControl
    {
        ObservableCollection<Photo> source;
        /// <summary>
        /// Page number for the next request; starts at 1 and grows by one after each delivered
        /// page.
        /// </summary>
        int loadedPagesCount = 1;

        public PullToRefresh()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PullToRefresh_Loaded);
            this.Unloaded += new RoutedEventHandler(PullToRefresh_Unloaded);
            this.source = new ObservableCollection<Photo>();
        }

        void PullToRefresh_Unloaded(object sender, RoutedEventArgs e)
        {
            FiveHundredPxAPI.RequestFailed -= this.FiveHundredPxAPI_RequestFailed;
        }

        void PullToRefresh_Loaded(object sender, RoutedEventArgs e)
        {
            FiveHundredPxAPI.RequestFailed += this.FiveHundredPxAPI_RequestFailed;
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                this.DisplayNoInternetConnectionMessage();
            }
            else
            {
                // Skips the request when photos are already held, so a repeated Loaded does not
                // request another page.
                if (this.source.Count == 0)
                {
                    this.RequestData();
                }

                this.RadSlideView1.ItemsSource = this.source;
            }
        }

        private void PhotoDataDelivered(PhotoQueryContext context)
        {
            loadedPagesCount++;
            // Each photo is inserted at index 0, so the new batch sits at the front in reverse of
            // its delivered order, and the view then jumps to it.
            foreach (Photo photo in context.Photos)
            {
                this.source.Insert(0, photo);
            }
            this.RadSlideView1.CurrentIndex = 0;
            Dispatcher.BeginInvoke(() =>
            {
                RadSlideView1.StopPullToRefreshLoading(true);
            });
        }

        private void RequestData()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                this.DisplayNoInternetConnectionMessage();
            }
            else
            {
                FiveHundredPxAPI.BeginGetPhotosByCategory("fresh", loadedPagesCount, this.PhotoDataDelivered);
            }
        }

        private void listBox_RefreshRequested(object sender, EventArgs e)
        {
            this.RequestData();
        }

        private void DisplayNoInternetConnectionMessage()
        {
            // Queued on the dispatcher so the UI changes run on the UI thread whichever thread
            // calls this.
            Dispatcher.BeginInvoke(() =>
            {
                this.ErrorNotificationBlock.Text = ListExampleBase.NoInternetConnectionMessage;
                this.ExampleContent.Visibility = Visibility.Collapsed;
            });
        }

        private void FiveHundredPxAPI_RequestFailed(object sender, EventArgs e)
        {
            this.DisplayNoInternetConnectionMessage();
        }

    }
}
