// Stand-in for the Windows Phone platform (Microsoft.Phone): the root frame is a WPF Frame. As the
// phone host does, it opens the start page (the application's StartupUri), calls the pages'
// navigation hooks, treats going back as the back key and hands query strings to the page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public partial class PhoneApplicationFrame : Frame
    {
        PhoneApplicationPage currentPage;
        NavigationMode mode;

        public PhoneApplicationFrame()
        {
            Navigating += OnFrameNavigating;
            Navigated += OnFrameNavigated;
            if (Application.Current != null)
                Application.Current.Startup += NavigateToStartPage;
        }

        void NavigateToStartPage(object sender, StartupEventArgs e)
        {
            var app = (Application)sender;
            app.Startup -= NavigateToStartPage;
            if (app.StartupUri == null)
                return;
            Navigate(app.StartupUri);
            // The page opens in this frame instead of a NavigationWindow of WPF's own.
            app.StartupUri = null;
        }

        void OnFrameNavigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.NavigationMode == NavigationMode.Back && currentPage != null)
            {
                var backKey = new CancelEventArgs();
                currentPage.OnBackKeyPress(backKey);
                e.Cancel = backKey.Cancel;
            }
            string uri = e.Uri == null ? "" : e.Uri.OriginalString;
            int query = uri.IndexOf('?');
            if (!e.Cancel && query >= 0)
            {
                // WPF cannot load a page URI with a query: open the page alone and pass the query on.
                e.Cancel = true;
                var target = new Uri(uri.Substring(0, query), e.Uri.IsAbsoluteUri ? UriKind.Absolute : UriKind.Relative);
                var values = ParseQuery(uri.Substring(query + 1));
                Dispatcher.BeginInvoke(new Action(() => Navigate(target, values)));
            }
            mode = e.NavigationMode;
        }

        void OnFrameNavigated(object sender, NavigationEventArgs e)
        {
            NavigationEventArgsExtensions.SetNavigationMode(e, mode);
            if (currentPage != null)
                currentPage.OnNavigatedFrom(e);
            currentPage = Content as PhoneApplicationPage;
            if (currentPage == null)
                return;
            currentPage.NavigationContext = new NavigationContext(e.ExtraData as IDictionary<string, string> ?? new Dictionary<string, string>());
            currentPage.OnNavigatedTo(e);
        }

        static IDictionary<string, string> ParseQuery(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                values[Uri.UnescapeDataString(key)] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return values;
        }
    }
}
