/*
 * A start tab that cannot be closed and shows an HTML page in a WebBrowser. It is set up on
 * Loaded, and the page name comes from the StartPageHtml application resource and is resolved by
 * ShowDescriptionFile.
 */
using System.Windows.Controls;
using System.Windows;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    class StartPageTabItem : CloseableTabItem
    {
        public StartPageTabItem()
        {
            Loaded += new RoutedEventHandler(StartPageTabItem_Loaded);
        }       

        private void StartPageTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            Header = "Start Page";            
            ClosingEnabled = false;

            WebBrowser browser = new WebBrowser();
            string descriptionFile = (string)
                Application.Current.Resources["StartPageHtml"];
            browser.ShowDescriptionFile(descriptionFile);
            Content = browser;
        }
    }
}
