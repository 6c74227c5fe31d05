/*
 * Shows a photo list that loads the first page when displayed and fetches one more page each time
 * the user pulls to refresh. Pages are requested by number through a static photo API; the
 * delivery callback inserts the photos at the top of the list. RequestFailed is subscribed only
 * while the example is displayed, and any failure replaces the content with a connection message.
 */
using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Net.NetworkInformation;
using System.Windows;
using Telerik.Examples.Data;

namespace Telerik.Examples.WP.DataBoundListBox
{
    public partial class PullToRefresh : ListExampleBase
    {
        private ObservableCollection<Photo> source;
        private PhotoQueryContext context;
        /// <summary>
        /// Page number for the next request. It starts at 1 and is incremented after each delivery.
        /// </summary>
        private int loadedPagesCount = 1;

        public PullToRefresh()
        {
            InitializeComponent();

            source = new ObservableCollection<Photo>();
            context = new PhotoQueryContext();
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();
            FiveHundredPxAPI.RequestFailed += FiveHundredPxAPI_RequestFailed;

            // The initial load happens only on the first display; when the example is shown again,
            // the photos already loaded are kept.
            if (source.Count == 0)
            {
                this.RequestData();
            }
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            // Unsubscribed so a failure on the static API does not update this page while it is
            // hidden.
            FiveHundredPxAPI.RequestFailed -= FiveHundredPxAPI_RequestFailed;
        }

        protected override RadDataBoundListBox ListBox
        {
            get { return this.listBox; }
        }

        protected override System.Collections.IEnumerable CreateItemsSource()
        {
            return this.source;
        }

        protected override string ExampleName
        {
            get { return "DataBoundListBox.PullToRefresh"; }
        }

        private void RequestData()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                this.DisplayNoInternetConnectionMessage();
            }
            else
            {
                FiveHundredPxAPI.BeginGetPhotosByCategory("fresh", this.loadedPagesCount, new PhotoContextDeliveredCallback(PhotoDataDelivered));
            }
        }

        private void PhotoDataDelivered(PhotoQueryContext context)
        {
            this.loadedPagesCount++;
            // Ends the pull-to-refresh busy indicator before the new photos are added.
            this.listBox.StopPullToRefreshLoading(true, true);
            foreach (var photo in context.Photos)
            {
                // Each photo is inserted at index 0, so the page lands above the existing items in
                // reverse order: the last photo delivered ends up first.
                this.source.Insert(0, photo);
            }

            this.Dispatcher.BeginInvoke(() =>
                {
                    // The counter starts at 1, so it reaches 11 after ten deliveries. At that
                    // point pulling is disabled and no more pages are fetched.
                    if (this.loadedPagesCount >= 11)
                    {
                        this.listBox.IsPullToRefreshEnabled = false;
                    }
                });
        }

        void listBox_RefreshRequested(object sender, EventArgs e)
        {
            RequestData();
        }

        private void DisplayNoInternetConnectionMessage()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                ErrorNotificationBlock.Text = ListExampleBase.NoInternetConnectionMessage;
                ExampleContent.Visibility = Visibility.Collapsed;
            });
        }

        private void FiveHundredPxAPI_RequestFailed(object sender, EventArgs e)
        {
            this.DisplayNoInternetConnectionMessage();
        }
    }
}
