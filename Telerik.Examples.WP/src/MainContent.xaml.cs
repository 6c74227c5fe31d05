using System.Windows.Controls;

namespace Telerik.Examples.WP
{
    /// <summary>
    /// The home screen: a panorama with the slogans and links to all controls and search, the
    /// "what's new" tiles, the featured examples and the favourites. It takes its data from the
    /// page's MainViewModel, so it is created only after the data is loaded.
    /// </summary>
    public partial class MainContent : UserControl
    {
        public MainContent()
        {
            this.InitializeComponent();
        }
    }
}
