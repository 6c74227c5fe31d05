/*
 * Feeds a virtualizing collection of sessions from an OData service in 10-item pages. When the
 * collection raises ItemsLoading with a range, LoadSessions queries that range using $skip and
 * $top. The response is handled on the UI thread, and the start index is read back from the
 * request URI. The rows are then materialized into a DataServiceCollection, copied into the
 * virtualizing collection at that index, and cleared again. A status line reports how many items
 * are loaded out of the total each time the collection changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Services.Client;
using System.Linq;
using System.Net.NetworkInformation;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using VirtualDataMIX11;
using Microsoft.Phone.Controls;
using System.Windows;

namespace Telerik.Examples.WP.DataBoundListBox
{
    public partial class Virtualization : ListExampleBase
    {
        private VirtualizingDataCollection sessions;
        private DataServiceContext sessionsDataService;
        /// <summary>
        /// Used only as a staging buffer that turns an OData response into Session objects before
        /// they are copied into sessions.
        /// </summary>
        private DataServiceCollection<VirtualDataMIX11.Session> sessionsSource;
        /// <summary>
        /// Allows one query at a time; ranges requested while one is pending are ignored by
        /// OnSessions_ItemsLoading.
        /// </summary>
        private bool requestIssued = false;

        private const int CountOfItemsToLoad = 10;

        public Virtualization()
        {
            InitializeComponent();
            // Created with 125 and the page size. The list binds to this object through
            // CreateItemsSource.
            sessions = new VirtualizingDataCollection(125, CountOfItemsToLoad);
            sessionsDataService = new System.Data.Services.Client.DataServiceContext(new Uri("http://live.visitmix.com/odata/"));
            sessionsSource = new DataServiceCollection<VirtualDataMIX11.Session>(sessionsDataService);

            sessions.CollectionChanged += OnSessionsCollection_Changed;
            sessions.ItemsLoading += OnSessions_ItemsLoading;
            
        }

        protected override RadDataBoundListBox ListBox
        {
            get
            {
                return this.radDataBoundListBox;
            }
        }

        protected override string ExampleName
        {
            get { return "DataBoundListBox.Virtualization"; }
        }

        protected override void OnItemsBound()
        {
            base.OnItemsBound();
        }

        protected override System.Collections.IEnumerable CreateItemsSource()
        {
            return this.sessions;
        }

        private void OnSessionsCollection_Changed(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            txtLoadedItems.Text = string.Format("Loaded {0} of {1} items",
                sessions.LoadedItemsCount, sessions.Count);
        }
        private void OnSessions_ItemsLoading(object sender,
          VirtualizingDataCollectionItemsLoadingEventArgs e)
        {
            if (requestIssued)
            {
                return;
            }

            int startIndex = e.StartIndex;
            int count = e.Count;

            this.LoadSessions(startIndex, count);
            requestIssued = true;
        }
        private void LoadSessions(int startIndex, int count)
        {
            if (NetworkInterface.GetIsNetworkAvailable() == false)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    // Unbinding the source and setting EmptyContent leaves a plain empty-state
                    // message in place of the list.
                    this.radDataBoundListBox.ItemsSource = null;
                    this.radDataBoundListBox.EmptyContent = "No data to display";
                    System.Windows.MessageBox.Show("No Internet connection. This example needs Internet access to function properly.");
                });
                return;
            }

            // $skip must come before &$top in this string, because GetStartIndexFromRequestUri
            // reads the skip value from between those two markers.
            Uri sessionsUri = new Uri(string.Format(
                "/Sessions?$skip={0}&$top={1}&$expand=Speakers&$orderby=StartTime",
                startIndex, count), UriKind.Relative);
            // The async callback is marshalled to the Dispatcher so the bound collections are only
            // changed on the UI thread.
            sessionsDataService.BeginExecute<VirtualDataMIX11.Session>(sessionsUri, r => this.Dispatcher.BeginInvoke(() => OnSessionsSource_LoadCompleted(r)), null);
        }

        private void OnSessionsSource_LoadCompleted(IAsyncResult result)
        {
            QueryOperationResponse<VirtualDataMIX11.Session> response;
            try
            {
                // The cast to QueryOperationResponse gives access to Query.RequestUri, the only
                // record of which range this response answers, since no state object is passed to
                // BeginExecute.
                response = (QueryOperationResponse<VirtualDataMIX11.Session>)sessionsDataService.EndExecute<VirtualDataMIX11.Session>(result);
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("It seems that there is no Internet connection. This example needs to connect to the Internet in order to function properly.");
                return;
            }

            requestIssued = false;
            int startIndex = GetStartIndexFromRequestUri(
                response.Query.RequestUri);

            sessionsSource.Load(response);
            // The rows are placed at the requested start index, so pages can arrive for any range
            // the list scrolls to.
            sessions.LoadItems(startIndex, sessionsSource);

            // Cleared after copying so the next request's result holds only its own page.
            sessionsSource.Clear();
        }




        /// <summary>
        /// Takes the text between "$skip=" and "&amp;$top=" and parses it. For example, in
        /// "...Sessions?$skip=20&amp;$top=10&amp;..." the substring starts just after the
        /// six-character prefix and stops at "&amp;$top=", giving "20", so the method returns 20.
        /// </summary>
        private int GetStartIndexFromRequestUri(Uri requestUri)
        {
            string query = requestUri.AbsoluteUri;
            string skipPrefix = "$skip=";
            string topPrefix = "&$top=";
            int startSkipClause = query.IndexOf(skipPrefix);
            int startTopClause = query.IndexOf(topPrefix);
            int index = skipPrefix.Length;
            string skipValue = query.Substring(
                startSkipClause + index, startTopClause - (startSkipClause + index));
            int skip = int.Parse(skipValue);
            return skip;
        }
    }
}
