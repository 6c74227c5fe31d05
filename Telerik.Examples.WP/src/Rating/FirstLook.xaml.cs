/*
 * Code-behind for the rating example page. The constructor builds three fixed album records and
 * binds them to the slide view. The other two Rating files depend on these records: each album's
 * Id picks its item template, and its rating values can be shown through the message converter.
 */
using System.Collections.ObjectModel;
using Telerik.Examples.Common;
using Telerik.Windows.Controls;
namespace Telerik.Examples.WP.Rating
{
    public partial class FirstLook
    {
        public FirstLook()
        {
            InitializeComponent();
            // InitializeComponent must run first, because slideView is only assigned once the XAML
            // has loaded.
            this.slideView.ItemsSource = this.GetData();
        }
        /// <summary>
        /// Builds the sample data on each call. Ids run 1, 2 and 3, so each album maps to a
        /// different item template.
        /// </summary>
        private ObservableCollection<AlbumData> GetData()
        {
            // Every album starts with UserRating 0, which the message converter turns into its
            // "Tap to rate" caption. Rating holds a fractional average, here 2.8.
            AlbumData album1 = new AlbumData
                               {
                                   Id = 1,
                                   Rating = 2.8,
                                   RatingsCount = 1723,
                                   ImageSource = "Images/exciter.jpg",
                                   Artist = "DEPECHE MODE",
                                   Title = "Exciter",
                                   UserRating = 0,
                               };
            AlbumData album2 = new AlbumData
                               {
                                   Id = 2,
                                   Rating = 4,
                                   RatingsCount = 1367,
                                   ImageSource = "Images/switch.jpg",
                                   Artist = "INXS",
                                   Title = "Switch",
                                   UserRating = 0,
                               };
            AlbumData album3 = new AlbumData
                               {
                                   Id = 3,
                                   Rating = 4.7,
                                   RatingsCount = 2132,
                                   ImageSource = "Images/dark-side-of-the-moon.jpg",
                                   Artist = "PINK FLOYD",
                                   Title = "Dark Side of the Moon",
                                   UserRating = 0,
                               };
            // An ObservableCollection lets the bound slide view see items that are added or
            // removed later.
            var result = new ObservableCollection<AlbumData>();
            result.Add(album1);
            result.Add(album2);
            result.Add(album3);
            return result;
        }
    }
}
