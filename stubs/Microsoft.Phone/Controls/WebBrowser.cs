// Stand-in for the Windows Phone platform (Microsoft.Phone): the phone browser control, holding a
// WPF WebBrowser.
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public partial class WebBrowser : ContentControl
    {
        readonly System.Windows.Controls.WebBrowser browser = new System.Windows.Controls.WebBrowser();

        public WebBrowser()
        {
            Content = browser;
            browser.Navigated += (sender, e) => Navigated?.Invoke(this, e);
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public void Navigate(Uri uri) => browser.Navigate(uri);
    }
}
