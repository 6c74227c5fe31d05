/*
 * Start page of the slide-and-swivel demo; it sets no animation properties and only navigates to
 * its end page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Telerik.QSF.WP;

namespace MetroPageTransitions
{
    public partial class SlideAndSwivelTransitionStartPage : PhoneApplicationPage
    {
        public SlideAndSwivelTransitionStartPage()
        {
            InitializeComponent();
        }
     
        /// <summary>
        /// The button and the app bar handlers both navigate to the same end page with the same
        /// relative URI, so a change to that path must be made in both places.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MainViewModel.Instance.MainFrame.Navigate(new Uri("/PhoneApplicationFrame/Wizard/SlideAndSwivelTransitionEndPage.xaml", UriKind.Relative));
        }

        private void AppBarNextButton_Click(object sender, EventArgs e)
        {
            MainViewModel.Instance.MainFrame.Navigate(new Uri("/PhoneApplicationFrame/Wizard/SlideAndSwivelTransitionEndPage.xaml", UriKind.Relative));

        }

    }
}
