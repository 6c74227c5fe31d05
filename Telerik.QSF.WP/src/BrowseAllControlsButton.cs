/*
 * A button with its own default style that, when clicked, asks the shared MainViewModel instance
 * to navigate to the "all controls" destination.
 */
using System.Windows.Controls;
using System.Windows;

namespace Telerik.QSF.WP
{
    public class BrowseAllControlsButton : Button
    {
        public BrowseAllControlsButton()
        {
            this.DefaultStyleKey = typeof(BrowseAllControlsButton);
            this.Click += OnClick;
        }
        
        void OnClick(object sender, RoutedEventArgs e)
        {
            MainViewModel.Instance.NavigateTo("all controls");
        }
    }
}
