/*
 * Start page of the continuum demo. It fills a list with four to-do items. On a release over the
 * list or on the app bar button, it names that list as the continuum element and then navigates to
 * the end page.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;

namespace MetroPageTransitions
{
    public partial class ContinuumTransitionStartPage : PhoneApplicationPage
    {
        // Constructor
        public ContinuumTransitionStartPage()
        {
            InitializeComponent();

            // Only the first item uses an active icon; the other three use inactive ones.
            List<ToDoItem> itemList = new List<ToDoItem>();
            itemList.Add(new ToDoItem() { Name = "Conference preparation", Icon = new Uri("Images/SmallTile1Active.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Annual report", Icon = new Uri("Images/SmallTile7InActive.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Family trip planning", Icon = new Uri("Images/SmallTile12InActive.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Moving the office", Icon = new Uri("Images/SmallTile14InActive.png", UriKind.Relative) });
            this.ListBox1.ItemsSource = itemList;

        }

        /// <summary>
        /// Navigates on any release over the list, whatever is selected, including nothing.
        /// </summary>
        private void ListBox1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DoNavigate();
        }

        private void AppBarNextButton_Click(object sender, EventArgs e)
        {
            // With nothing selected, the second item (index 1) is selected, so the list always has
            // a selection before navigating.
            if (this.ListBox1.SelectedItem == null)
                this.ListBox1.SelectedIndex = 1;

            DoNavigate();
        }

        private void DoNavigate()
        {
            // Set before Navigate is called, so the list is already registered as the continuum
            // element when the navigation is requested.
            this.SetValue(RadContinuumAnimation.ContinuumElementProperty, this.ListBox1);
            MainViewModel.Instance.MainFrame.Navigate(new Uri("/PhoneApplicationFrame/Wizard/ContinuumTransitionEndPage.xaml", UriKind.Relative));
        }
    }
}
