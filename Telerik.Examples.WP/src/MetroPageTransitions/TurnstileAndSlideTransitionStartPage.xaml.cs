/*
 * Start page of the turnstile-and-slide demo. It binds four to-do items to a list and navigates to
 * the end page on a release over the list or from the app bar button. It sets no animation
 * properties before navigating.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;

namespace MetroPageTransitions
{
    public partial class TurnstileAndSlideTransitionStartPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        // Constructor
        public TurnstileAndSlideTransitionStartPage()
        {
            InitializeComponent();

            // Same four items as the continuum start page, with only the first using an active
            // icon.
            List<ToDoItem> itemList = new List<ToDoItem>();
            itemList.Add(new ToDoItem() { Name = "Conference preparation", Icon = new Uri("Images/SmallTile1Active.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Annual report", Icon = new Uri("Images/SmallTile7InActive.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Family trip planning", Icon = new Uri("Images/SmallTile12InActive.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Moving the office", Icon = new Uri("Images/SmallTile14InActive.png", UriKind.Relative) });
            this.ListBox1.ItemsSource = itemList;

        }

        /// <summary>
        /// Navigates regardless of selection; the tapped item is not passed to the end page.
        /// </summary>
        private void ListBox1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MainViewModel.Instance.MainFrame.Navigate(new Uri("/PhoneApplicationFrame/Wizard/TurnstileAndSlideTransitionEndPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Unlike the continuum and tile app bar handlers, this one does not select an item first.
        /// </summary>
        private void AppBarNextButton_Click(object sender, EventArgs e)
        {
            MainViewModel.Instance.MainFrame.Navigate(new Uri("/PhoneApplicationFrame/Wizard/TurnstileAndSlideTransitionEndPage.xaml", UriKind.Relative));
            
        }
        
    }
}
