/*
 * Loads movies from an XML file, sorts them by genre and feeds them into a genre-grouped jump list
 * ten at a time. Each data request from the list, or a press of the load-more button, starts a
 * two-second timer whose tick adds the next batch. When the last movie is added, virtualization is
 * switched off and a footer is shown. The up and down images on group headers scroll to
 * neighbouring groups instead of opening the group picker. Reset empties the list and starts over
 * from the first batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Threading;
using System.IO;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace Telerik.Examples.WP.JumpList
{
    public partial class FirstLook : ListExampleBase
    {
        /// <summary>
        /// This collection is bound to the list and grows by batches copied from items.
        /// </summary>
        ObservableCollection<MovieViewModel> source = new ObservableCollection<MovieViewModel>();
        List<MovieViewModel> items;
        /// <summary>
        /// Index in items of the next movie to load; the reset button sets it back to 0.
        /// </summary>
        int lastLoadedIndex = 0;
        DispatcherTimer timer;
        /// <summary>
        /// Set only when the load-more button is pressed, so the tick handler checks it for null.
        /// </summary>
        private Button getMoreButton;

        public FirstLook()
        {
            InitializeComponent();

            GenericGroupDescriptor<MovieViewModel, string> genreGroupDescriptr = new GenericGroupDescriptor<MovieViewModel, string>(movie => movie.Genre);
            this.jumpList.GroupDescriptors.Add(genreGroupDescriptr);

            // Two handlers are attached to GroupHeaderItemTap: one reads e.OriginalSource and the
            // other reads e.ManipulationContainer. Each acts only when that value is an Image
            // tagged "up" or "down".
            this.jumpList.GroupHeaderItemTap += this.OnGroupHeader_ItemTap;

            this.radioAutomatic.IsChecked = true;

            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromSeconds(2);
            // Each tick loads one batch, because LoadData stops the timer. It also re-enables the
            // load-more button if one was pressed.
            this.timer.Tick += (sender, args) =>
            {
                this.LoadData();
                if (this.getMoreButton != null)
                {
                    this.getMoreButton.Content = "load more";
                    this.getMoreButton.IsEnabled = true;
                }
            };

            this.jumpList.GroupHeaderItemTap += new EventHandler<GroupHeaderItemTapEventArgs>(jumpList_GroupHeaderItemTap);
            this.jumpList.DataRequested += new EventHandler<EventArgs>(jumpList_DataRequested);

            this.items = this.GetItems();
            this.LoadData();
        }

        void OnGroupHeader_ItemTap(object sender, GroupHeaderItemTapEventArgs e)
        {
            var image = e.OriginalSource as Image;

            if (image != null)
            {
                // The index of group.Value in Groups decides the move: up needs an index above 0,
                // and down needs one below the last. At either end nothing scrolls and the group
                // picker still opens.
                var group = this.jumpList.GetDataSourceItemForDataItem(e.Item.Content) as IDataSourceGroup;

                if (image.Tag != null && image.Tag.ToString().Equals("up"))
                {
                    var groupIndex = Array.IndexOf(jumpList.Groups, group.Value);
                    if (groupIndex > 0)
                    {
                        this.jumpList.BringIntoView(this.jumpList.Groups[groupIndex - 1]);
                        e.ShowGroupPicker = false;
                    }
                }
                else if (image.Tag != null && image.Tag.ToString().Equals("down"))
                {
                    var groupIndex = Array.IndexOf(jumpList.Groups, group.Value);
                    if (groupIndex < (jumpList.Groups.Length - 1))
                    {
                        this.jumpList.BringIntoView(this.jumpList.Groups[groupIndex + 1]);
                        e.ShowGroupPicker = false;
                    }
                }
            }
        }

        protected override IEnumerable CreateItemsSource()
        {
            return source;
        }

        private void DisableVirtualization()
        {
            ListBox.DataVirtualizationMode = DataVirtualizationMode.None;
            this.radioAutomatic.IsEnabled = this.radioManual.IsEnabled = false;
            this.ListBox.ListFooterTemplate = LayoutRoot.Resources["ListFooterDataTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Adds up to ten movies, starting at lastLoadedIndex. With 25 movies, three calls add 10,
        /// 10 and 5; the third call reaches the count, disables virtualization and returns early.
        /// </summary>
        private void LoadData()
        {
            timer.Stop();
            for (int i = 0; i < 10; i++)
            {
                this.source.Add(this.items[this.lastLoadedIndex++]);
                if (this.lastLoadedIndex == this.items.Count)
                {
                    DisableVirtualization();
                    return;
                }
            }
        }

        private void jumpList_DataRequested(object sender, EventArgs e)
        {
            // Requests that arrive while a load is pending are ignored, so at most one batch is
            // queued.
            if (!timer.IsEnabled)
            {
                timer.Start();
            }
        }

        private List<MovieViewModel> GetItems()
        {
            using (XmlReader reader = XmlReader.Create("Data/NetFlixTop50.xml"))
            {
                // Rankings follow the order in the file (1, 2, 3, ...) and are assigned before the
                // sort by genre.
                int counter = 1;
                XmlSerializer xs = new XmlSerializer(typeof(List<MovieViewModel>));
                var movies = xs.Deserialize(reader) as List<MovieViewModel>;

                foreach (var movie in movies)
                {
                    movie.Ranking = counter++;
                }

                movies.Sort((m1, m2) => m1.Genre.CompareTo(m2.Genre));
                return movies;
            }
        }


        protected override Telerik.Windows.Controls.RadDataBoundListBox ListBox
        {
            get { return this.jumpList; }
        }

        protected override string ExampleName
        {
            get { return "JumpList.FirstLook"; }
        }

        private void jumpList_GroupHeaderItemTap(object sender, GroupHeaderItemTapEventArgs e)
        {
            var image = e.ManipulationContainer as Image;

            if (image == null)
            {
                return;
            }

            if ((string)image.Tag == "up")
            {
                this.MoveUp(e);
            }
            else if ((string)image.Tag == "down")
            {
                this.MoveDown(e);
            }
        }

        /// <summary>
        /// Moves one group down from the tapped header, clamped to the last group. With five groups
        /// and a tap on index 4, 5 is clamped back to 4, so that same group is brought into view.
        /// An index of -1 from IndexOfGroup becomes 0.
        /// </summary>
        private void MoveDown(GroupHeaderItemTapEventArgs e)
        {
            var groups = this.jumpList.Groups;
            var currentIndex = this.IndexOfGroup(groups, e.Item);
            currentIndex++;
            currentIndex = Math.Min(groups.Length - 1, currentIndex);
            this.jumpList.BringIntoView(groups[currentIndex]);
            e.ShowGroupPicker = false;
        }

        /// <summary>
        /// Walks backward past groups already inside the viewport and scrolls to the first one that
        /// is not. From index 3, with groups 2 and 1 visible and group 0 hidden, group 0 is brought
        /// into view. If every earlier group is visible, the index ends at -1 and nothing scrolls,
        /// but the picker is suppressed either way.
        /// </summary>
        private void MoveUp(GroupHeaderItemTapEventArgs e)
        {
            var groups = this.jumpList.Groups;

            var currentIndex = this.IndexOfGroup(groups, e.Item);

            while (true)
            {
                currentIndex--;

                if (currentIndex < 0)
                {
                    break;
                }

                if (!this.jumpList.IsItemInViewport(groups[currentIndex]))
                {
                    break;

                }
            }

            if (currentIndex >= 0)
            {
                this.jumpList.BringIntoView(groups[currentIndex]);
            }

            e.ShowGroupPicker = false;
        }

        /// <summary>
        /// Compares each group by reference with the tapped item's DataGroup and returns -1 when
        /// none matches.
        /// </summary>
        private int IndexOfGroup(DataGroup[] groups, RadDataBoundListBoxItem item)
        {
            var dataGroup = item.Content as DataGroup;

            for (int i = 0; i < groups.Length; i++)
            {
                if (groups[i] == dataGroup)
                {
                    return i;
                }
            }

            return -1;
        }

        private void radioManual_Checked(object sender, RoutedEventArgs e)
        {
            this.jumpList.DataVirtualizationMode = DataVirtualizationMode.OnDemandManual;
        }

        private void radioAutomatic_Checked(object sender, RoutedEventArgs e)
        {
            this.jumpList.DataVirtualizationMode = DataVirtualizationMode.Automatic;
        }

        private void btnLoadMore_Click(object sender, RoutedEventArgs e)
        {
            // The button is kept so the timer tick can restore its text and enable it again.
            this.getMoreButton = sender as Button;
            this.getMoreButton.Content = "loading...";
            this.getMoreButton.IsEnabled = false;
            if (!timer.IsEnabled)
            {
                timer.Start();
            }
        }

        private void btnResetClick_Click(object sender, RoutedEventArgs e)
        {
            // The footer is removed and the list is detached while the collection is cleared, then
            // reattached. The radio buttons and automatic mode, which DisableVirtualization turned
            // off, are restored before the first batch loads.
            this.ListBox.ListFooterTemplate = null;
            this.ListBox.ItemsSource = null;
            this.source.Clear();
            this.ListBox.ItemsSource = source;
            this.lastLoadedIndex = 0;

            this.radioAutomatic.IsEnabled = this.radioManual.IsEnabled = true;
            this.radioAutomatic.IsChecked = true;
            this.ListBox.DataVirtualizationMode = DataVirtualizationMode.Automatic;

            this.LoadData();
        }
    }
}
