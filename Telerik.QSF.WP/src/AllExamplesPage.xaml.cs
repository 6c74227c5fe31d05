/*
 * Shows the full example list in a pivot, opening on the tab named by the shared navigation state.
 * It registers the list box as the container that the tile animation runs on, offers only the
 * search button, and asks the base page for the inner-screens background.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Microsoft.Phone.Shell;    
using System.Windows.Media.Animation;

namespace Telerik.QSF.WP
{
    public partial class AllExamplesPage : QSFPage
    {
        public AllExamplesPage()
        {
            this.InitializeComponent();

            NavigationInfo info = MainViewModel.Instance.CurrentNavigationInfo;
            if (info != null)
            {
                this.UpdateSelectedItem(info);
            }

            this.SetValue(RadTileAnimation.ContainerToAnimateProperty, AllExamplesListBox);
        }
        
        public override bool HasBackground
        {
            get
            {
                return true;
            }
        }

        protected override ApplicationBarButtons AppBarButtons
        {
            get
            {
                return ApplicationBarButtons.Search;
            }
        }

        private void UpdateSelectedItem(NavigationInfo info)
        {
            if (info.LoadParams == null || info.LoadParams.Length == 0)
            {
                return;
            }

            int selectedIndex;
            // The first load parameter must be a string that holds a tab index, and any other type
            // fails the cast. For example, "2" selects the third pivot item, while text that is
            // not a number leaves the selection unchanged.
            if (int.TryParse((string)info.LoadParams[0], out selectedIndex))
            {
                this.pivot.SelectedIndex = selectedIndex;
            }
        }        
    }
}
