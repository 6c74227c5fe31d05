using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.QSF.WP;

namespace Telerik.Examples.WP.MetroPageTransitions
{
    /// <summary>
    /// Opens the start page of the chosen page transition; each button's Tag holds the page URI.
    /// </summary>
    public partial class FirstLook : UserControl
    {
        public FirstLook()
        {
            this.InitializeComponent();
        }

        private void OnTransitionClick(object sender, RoutedEventArgs e)
        {
            MainViewModel.Instance.MainFrame.Navigate(new Uri((string)((Button)sender).Tag, UriKind.Relative));
        }
    }
}
