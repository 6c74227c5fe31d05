/*
 * Shows a web page in webBrowser1 and keeps its own stack of visited URLs, so the Back key steps
 * through those pages before it leaves the page. On load, the URL is the first LoadParams entry of
 * the current navigation info, or else the last URL this page navigated to. Each completed
 * navigation pushes its URL unless that URL is already on top. Back pops the shown URL, navigates
 * to the new top and cancels leaving the page.
 */
using Telerik.QSF;
using Telerik.QSF.WP;
using System;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.ComponentModel;
using System.Collections.Generic;

namespace Telerik.QSF.WP
{
    public partial class OnlineResourcePage : QSFPage
    {
        public OnlineResourcePage()
        {
            InitializeComponent();

            this.backHistory = new Stack<string>();
            this.webBrowser1.Navigated += new EventHandler<NavigationEventArgs>(webBrowser1_Navigated);
        }

        public const string Uri = "/Telerik.QSF.WP;component/Pages/OnlineResourcePage.xaml";

        private Stack<string> backHistory;
        private string lastUrl;

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);

            // The top entry is the page being shown, so stepping back needs at least two entries.
            // For example, with [A, B] and B on top, B is popped and A is loaded, and the
            // Navigated handler then finds A already on top and does not push it again. With one
            // entry, Back leaves the page.
            if (this.backHistory.Count > 1)
            {
                this.backHistory.Pop();

                this.NavigateToWebPage(this.backHistory.Peek());

                e.Cancel = true;
            }
        }

        protected override void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            NavigationInfo info = MainViewModel.Instance.CurrentNavigationInfo;
            if (info != null)
            {
                if (info.LoadParams != null && info.LoadParams.Length > 0)
                {
                    // The cast requires the first parameter to be a string; any other type throws
                    // InvalidCastException.
                    this.NavigateToWebPage((string)info.LoadParams[0]);
                }
                else if (this.lastUrl != null)
                {
                    this.NavigateToWebPage(this.lastUrl);
                }
            }
        }

        private void NavigateToWebPage(string url)
        {
            // Recorded before navigating, so a reload on the next load reuses this URL even if
            // this navigation never completes.
            this.lastUrl = url;
            this.webBrowser1.Navigate(new System.Uri(url, UriKind.RelativeOrAbsolute));
        }

        void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            if (this.backHistory.Count > 0)
            {
                // Skips duplicates, such as the page reached by a Back step or the same URL loaded
                // again.
                if (this.backHistory.Peek() == e.Uri.OriginalString)
                {
                    return;
                }
            }

            this.backHistory.Push(e.Uri.OriginalString);
        }
    }
}
