// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): the jump list, a data-bound list box that
// groups and sorts its items through WPF collection-view grouping and offers a group picker when a group header is tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadJumpList : RadDataBoundListBox
    {
        private Popup groupPicker;

        public RadJumpList()
        {
            this.GroupDescriptors = new ObservableCollection<DataDescriptor>();
            this.SortDescriptors = new ObservableCollection<DataDescriptor>();
            this.GroupDescriptors.CollectionChanged += (s, e) => this.RefreshView();
            this.SortDescriptors.CollectionChanged += (s, e) => this.RefreshView();
            var header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            header.SetValue(TextBlock.FontSizeProperty, 32.0);
            this.GroupStyle.Add(new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = header } });
            this.IsAsyncBalanceEnabled = true;
        }

        public event EventHandler<GroupHeaderItemTapEventArgs> GroupHeaderItemTap;
        public event EventHandler<GroupPickerItemTapEventArgs> GroupPickerItemTap;

        public ObservableCollection<DataDescriptor> GroupDescriptors { get; private set; }
        public ObservableCollection<DataDescriptor> SortDescriptors { get; private set; }
        public IEnumerable GroupPickerItemsSource { get; set; }
        public GroupCheckMode GroupCheckMode { get; set; }
        /// <summary>
        /// In this stub the flag is only stored and no header is pinned, unlike Telerik's
        /// RadJumpList, where it keeps the header of the current group at the top while the list
        /// scrolls.
        /// </summary>
        public bool IsStickyHeaderEnabled { get; set; }

        /// <summary>The groups of the current items, ordered by key; empty without a group descriptor.</summary>
        public DataGroup[] Groups
        {
            get
            {
                DataDescriptor grouping = this.GroupDescriptors.FirstOrDefault();
                if (grouping == null || this.ItemsSource == null)
                {
                    return new DataGroup[0];
                }

                IEnumerable<IGrouping<object, object>> groups = this.ItemsSource.Cast<object>().OrderBy(item => item, this.CreateItemComparer()).GroupBy(grouping.GetKey);
                groups = grouping.SortMode == ListSortMode.Descending ? groups.OrderByDescending(g => g.Key, KeyComparer) : groups.OrderBy(g => g.Key, KeyComparer);
                return groups.Select(g => new DataGroup(g.Key, g)).ToArray();
            }
        }

        public object GetDataSourceItemForDataItem(object dataItem)
        {
            if (dataItem is DataGroup)
            {
                return dataItem;
            }

            return this.Groups.FirstOrDefault(g => g.Items.Contains(dataItem));
        }

        public bool IsItemInViewport(object item)
        {
            DataGroup group = item as DataGroup;
            object target = group != null ? group.Items.FirstOrDefault() : item;
            FrameworkElement container = target == null ? null : this.ItemContainerGenerator.ContainerFromItem(target) as FrameworkElement;
            if (container == null || !container.IsVisible)
            {
                return false;
            }

            Rect bounds = container.TransformToAncestor(this).TransformBounds(new Rect(container.RenderSize));
            return bounds.Bottom > 0 && bounds.Top < this.ActualHeight;
        }

        public override void BringIntoView(object item)
        {
            DataGroup group = item as DataGroup;
            base.BringIntoView(group != null ? group.Items.FirstOrDefault() : item);
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            this.RefreshView();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            DependencyObject source = e.OriginalSource as DependencyObject;
            GroupItem groupItem = source.FindVisualAncestor<GroupItem>();
            if (groupItem == null || source.FindVisualAncestor<ListBoxItem>() != null)
            {
                return;
            }

            CollectionViewGroup viewGroup = groupItem.Content as CollectionViewGroup;
            DataGroup group = this.Groups.FirstOrDefault(g => viewGroup != null && Equals(g.Key, viewGroup.Name));
            if (group == null)
            {
                return;
            }

            if (this.IsCheckModeActive && this.GroupCheckMode == GroupCheckMode.AutoCheck)
            {
                foreach (object child in group.Items.Where(child => !this.CheckedItems.Contains(child)))
                {
                    this.CheckedItems.Add(child);
                }
            }

            var args = new GroupHeaderItemTapEventArgs(new RadDataBoundListBoxItem { Content = group }, e.OriginalSource, e.OriginalSource as UIElement ?? groupItem);
            this.GroupHeaderItemTap?.Invoke(this, args);
            if (args.ShowGroupPicker)
            {
                this.ShowGroupPicker();
            }
        }

        private void ShowGroupPicker()
        {
            var picker = new ListBox { ItemsSource = this.GroupPickerItemsSource ?? this.Groups.Select(g => g.Key).ToList(), Background = Brushes.Black, Foreground = Brushes.White };
            picker.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            picker.SelectionChanged += (s, e) =>
            {
                this.groupPicker.IsOpen = false;
                var args = new GroupPickerItemTapEventArgs(picker.SelectedItem);
                this.GroupPickerItemTap?.Invoke(this, args);
                object target = args.DataItemToNavigate ?? this.Groups.FirstOrDefault(g => Equals(g.Key, picker.SelectedItem));
                if (target != null)
                {
                    this.BringIntoView(target);
                }
            };
            this.groupPicker = new Popup { Child = picker, PlacementTarget = this, Placement = System.Windows.Controls.Primitives.PlacementMode.Center, StaysOpen = false, Width = this.ActualWidth, IsOpen = true };
        }

        private IComparer<object> CreateItemComparer()
        {
            return Comparer<object>.Create((x, y) =>
            {
                foreach (DataDescriptor sort in this.SortDescriptors)
                {
                    int result = CompareKeys(sort.GetKey(x), sort.GetKey(y));
                    if (result != 0)
                    {
                        return sort.SortMode == ListSortMode.Descending ? -result : result;
                    }
                }

                return 0;
            });
        }

        private void RefreshView()
        {
            ListCollectionView view = this.ItemsSource == null ? null : CollectionViewSource.GetDefaultView(this.ItemsSource) as ListCollectionView;
            if (view == null)
            {
                return;
            }

            DataDescriptor grouping = this.GroupDescriptors.FirstOrDefault();
            IComparer<object> items = this.CreateItemComparer();
            view.GroupDescriptions.Clear();
            if (grouping != null)
            {
                view.GroupDescriptions.Add(new KeyGroupDescription(grouping));
            }

            int sign = grouping != null && grouping.SortMode == ListSortMode.Descending ? -1 : 1;
            view.CustomSort = Comparer<object>.Create((x, y) =>
            {
                int result = grouping == null ? 0 : sign * CompareKeys(grouping.GetKey(x), grouping.GetKey(y));
                return result != 0 ? result : items.Compare(x, y);
            });
        }

        private static readonly IComparer<object> KeyComparer = Comparer<object>.Create(CompareKeys);

        private static int CompareKeys(object x, object y)
        {
            IComparable comparable = x as IComparable;
            if (comparable != null && y != null && x.GetType() == y.GetType())
            {
                return comparable.CompareTo(y);
            }

            return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture);
        }

        private sealed class KeyGroupDescription : GroupDescription
        {
            private readonly DataDescriptor descriptor;

            public KeyGroupDescription(DataDescriptor descriptor)
            {
                this.descriptor = descriptor;
            }

            public override object GroupNameFromItem(object item, int level, CultureInfo culture)
            {
                return this.descriptor.GetKey(item);
            }
        }
    }
}
