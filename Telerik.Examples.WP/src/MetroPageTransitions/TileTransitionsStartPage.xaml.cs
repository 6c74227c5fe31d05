/*
 * Start page of the tile demo. On a release over the tile list or on the app bar button, it names
 * that list as the tile animation container and navigates to the tile end page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;


namespace MetroPageTransitions
{
    public partial class TileTransitionsStartPage : PhoneApplicationPage
    {
        // Constructor
        public TileTransitionsStartPage()
        {
            InitializeComponent();

        }
           
        /// <summary>
        /// Runs on any release over the list, whether or not an item is selected.
        /// </summary>
        private void RunTransition(object sender, MouseButtonEventArgs e)
        {
            DoNavigate();
        }
      
        private void DoNavigate()
        {
            this.SetValue(RadTileAnimation.ContainerToAnimateProperty, this.TileContainerListBox);
            MainViewModel.Instance.MainFrame.Navigate(new Uri("/PhoneApplicationFrame/Wizard/TileTransitionEndPage.xaml", UriKind.Relative));
        }

        private void AppBarNextButton_Click(object sender, EventArgs e)
        {
            // With no selection, index 2 (the third entry) is selected before navigating.
            if (this.TileContainerListBox.SelectedItem == null)
                this.TileContainerListBox.SelectedIndex = 2;

            DoNavigate();
        }
    }
}
