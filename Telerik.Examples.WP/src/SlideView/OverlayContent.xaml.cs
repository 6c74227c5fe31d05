/*
 * Builds the slide view's items from a semicolon-separated text resource and binds the list as its
 * DataContext. A separate converter maps Orientation.Vertical to true and any other orientation to
 * false, and maps back from a bool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Resources;

namespace Telerik.Examples.WP.SlideView
{
    public partial class OverlayContent : UserControl
    {
        List<ViewModel> itemsSource = new List<ViewModel>();

        public OverlayContent()
        {
            InitializeComponent();
            LoadData();
            slideView.DataContext = itemsSource;
        }

        private void LoadData()
        {
            Uri uri = new Uri("SlideView/OverlayContentData.txt", UriKind.Relative);
            StreamResourceInfo info = Application.GetResourceStream(uri);

            using (StreamReader sr = new StreamReader(info.Stream))
            {
                string line = string.Empty;
                int index = 1;

                // Reading stops at the end of the stream or at the first empty line; each line is
                // read as image name, title and date in that order, with Index counting from 1.
                while (!string.IsNullOrEmpty(line = sr.ReadLine()))
                {
                    string[] items = line.Split(';');
                    var model = new ViewModel();
                    model.Image = new Uri("Images/" + items[0], UriKind.Relative);
                    model.Title = items[1];
                    // Parsed with the invariant culture so the date text is read the same way
                    // regardless of device language.
                    model.Date = DateTime.Parse(items[2], CultureInfo.InvariantCulture);
                    model.Index = index;
                    this.itemsSource.Add(model);
                    index++;
                }
            }
        }
    }

    public class OrientationToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Orientation orientation = (Orientation)value;
            return orientation == Orientation.Vertical;
        }

        /// <summary>
        /// false maps to Horizontal, so only the two orientations round-trip.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVertical = (bool)value;

            return isVertical ? Orientation.Vertical : Orientation.Horizontal;
        }
    }
}
