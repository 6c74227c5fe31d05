/*
 * Builds five slide view items whose image paths follow a numbered pattern and binds them to the
 * slide view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.Generic;

namespace Telerik.Examples.WP.Pagination
{
    public partial class FirstLook : UserControl
    {
         public FirstLook()
        {
            InitializeComponent();

            List<ViewModel> viewModels = new List<ViewModel>();
            // The loop covers 1 through 5; for i = 3 it gives Picture "Images/3.jpg" and
            // ThumbnailPicture "Images/3s.jpg".
            for (int i = 1; i <= 5; ++i)
            {
                viewModels.Add(new ViewModel()
                {
                    Picture = "Images/" + i + ".jpg",
                    ThumbnailPicture = "Images/" + i + "s.jpg"
                });
            }

           
            this.slideView.ItemsSource = viewModels;
        }
        /// <summary>
        /// Holds the full-size and thumbnail image paths as plain strings for binding.
        /// </summary>
        public class ViewModel
        {
            public string Picture { get; set; }
            public string ThumbnailPicture { get; set; }
        }
    }
}
