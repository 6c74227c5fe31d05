/*
 * End page of the tile demo. It names its list as the container for the tile animation and fills
 * it with four to-do items, all with active icons. Its cancel handler returns to the current
 * example.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;

namespace MetroPageTransitions
{
    public partial class TileTransitionEndPage : PhoneApplicationPage
    {
        // Constructor
        public TileTransitionEndPage()
        {
            InitializeComponent();
            // Set right after InitializeComponent and before the items are bound, so the container
            // is registered as soon as the page is constructed.
            this.SetValue(RadTileAnimation.ContainerToAnimateProperty, this.ListBox1);

            List<ToDoItem> itemList = new List<ToDoItem>();
            // Unlike the continuum and turnstile start pages, every icon here is the active
            // variant.
            itemList.Add(new ToDoItem() { Name = "Conference preparation", Icon = new Uri("Images/SmallTile1Active.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Annual report", Icon = new Uri("Images/SmallTile7Active.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Family trip planning", Icon = new Uri("Images/SmallTile12Active.png", UriKind.Relative) });
            itemList.Add(new ToDoItem() { Name = "Moving the office", Icon = new Uri("Images/SmallTile14Active.png", UriKind.Relative) });
            this.ListBox1.ItemsSource = itemList;
        }
      
        private void Cancel_Click(object sender, EventArgs e)
        {
            MainViewModel.Instance.NavigateToCurrentExample();
        }
    }
}
