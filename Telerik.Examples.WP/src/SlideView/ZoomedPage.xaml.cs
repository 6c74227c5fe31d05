/*
 * Shows nine filmstrip images in a slide view and opens on the one named by the selectedImageId
 * query string.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Telerik.QSF.WP;

namespace Telerik.Examples.WP.SlideView
{
    public partial class ZoomedPage : PhoneApplicationPage
    {
        private const int ImagesCount = 9;

        public ZoomedPage()
        {
            MainViewModel.Instance.MainFrame.Background = null;

            this.InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The id is used as a zero-based array index, so 0 selects filmstrip-1.jpg, and a
            // value outside 0 to 8 throws when the array is indexed.
            int currentPhotoId = int.Parse(this.NavigationContext.QueryString["selectedImageId"]);
            string[] images = new string[ImagesCount];

            for (int i = 0; i < ImagesCount; i++)
            {
                images[i] = "Images/filmstrip-" + (i + 1) + ".jpg";
            }

            this.slideView.DataContext = images;
            this.slideView.SelectedItem = images[currentPhotoId];
        }
    }
}
