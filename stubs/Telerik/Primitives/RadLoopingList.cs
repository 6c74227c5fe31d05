// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): the looping list and its data source; the
// source creates one item per index and lets its ItemUpdated handlers fill the item in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Telerik.Windows.Controls
{
    public class LoopingListDataItem : INotifyPropertyChanged
    {
        private string text;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                this.OnPropertyChanged("Text");
            }
        }

        public override string ToString()
        {
            return this.text;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class LoopingListDataSource
    {
        public LoopingListDataSource(int count)
        {
            this.Count = count;
        }

        public event EventHandler<LoopingListDataItemEventArgs> ItemUpdated;

        public int Count { get; set; }

        /// <summary>
        /// Builds every item at once and raises ItemUpdated once per index, whereas the library
        /// raises ItemNeeded for a few reusable items and then ItemUpdated as they scroll into
        /// view.
        /// </summary>
        internal List<LoopingListDataItem> CreateItems()
        {
            var items = new List<LoopingListDataItem>(this.Count);
            for (int i = 0; i < this.Count; i++)
            {
                var item = new LoopingListDataItem();
                this.ItemUpdated?.Invoke(this, new LoopingListDataItemEventArgs(item, i));
                items.Add(item);
            }

            return items;
        }
    }

    public class RadLoopingList : ListBox
    {
        private LoopingListDataSource dataSource;

        public RadLoopingList()
        {
            this.ItemHeight = 60;
            this.ItemSpacing = 5;
        }

        public double ItemHeight { get; set; }
        public double ItemSpacing { get; set; }

        public LoopingListDataSource DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                this.dataSource = value;
                this.ItemsSource = value == null ? null : value.CreateItems();
            }
        }

        /// <summary>Scrolls so the row at -offset / (ItemHeight + 2 * ItemSpacing) becomes the selected one, wrapping around.</summary>
        public void AnimateVerticalOffset(double offset, TimeSpan duration, IEasingFunction easing)
        {
            int count = this.Items.Count;
            if (count == 0)
            {
                return;
            }

            // Duration and easing are ignored here and the row is selected at once, whereas the
            // library animates the scroll.
            int index = (int)Math.Round(-offset / (this.ItemHeight + this.ItemSpacing * 2));
            this.SelectedIndex = ((index % count) + count) % count;
            this.ScrollIntoView(this.SelectedItem);
        }
    }
}
