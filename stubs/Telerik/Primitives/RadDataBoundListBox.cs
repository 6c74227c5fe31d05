// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): the data-bound list box, a plain WPF
// ListBox that adds check mode, on-demand data requests at the end of the list, pull-to-refresh and layout strategies.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class RadDataBoundListBoxItem : ListBoxItem
    {
    }

    public abstract class VirtualizationStrategyDefinition
    {
        public Orientation Orientation { get; set; }

        internal abstract ItemsPanelTemplate CreatePanel();
    }

    public class StackVirtualizationStrategyDefinition : VirtualizationStrategyDefinition
    {
        public StackVirtualizationStrategyDefinition()
        {
            this.Orientation = Orientation.Vertical;
        }

        internal override ItemsPanelTemplate CreatePanel()
        {
            var panel = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
            panel.SetValue(VirtualizingStackPanel.OrientationProperty, this.Orientation);
            return new ItemsPanelTemplate(panel);
        }
    }

    public class WrapVirtualizationStrategyDefinition : VirtualizationStrategyDefinition
    {
        public WrapVirtualizationStrategyDefinition()
        {
            this.Orientation = Orientation.Horizontal;
        }

        internal override ItemsPanelTemplate CreatePanel()
        {
            var panel = new FrameworkElementFactory(typeof(WrapPanel));
            panel.SetValue(WrapPanel.OrientationProperty, this.Orientation);
            return new ItemsPanelTemplate(panel);
        }
    }

    public class RadDataBoundListBox : ListBox
    {
        public static readonly DependencyProperty IsCheckModeActiveProperty =
            DependencyProperty.Register("IsCheckModeActive", typeof(bool), typeof(RadDataBoundListBox), new PropertyMetadata(false, OnIsCheckModeActiveChanged));
        public static readonly DependencyProperty EmptyContentProperty =
            DependencyProperty.Register("EmptyContent", typeof(object), typeof(RadDataBoundListBox), null);
        public static readonly DependencyProperty ListFooterTemplateProperty =
            DependencyProperty.Register("ListFooterTemplate", typeof(DataTemplate), typeof(RadDataBoundListBox), null);
        public static readonly DependencyProperty DataVirtualizationModeProperty =
            DependencyProperty.Register("DataVirtualizationMode", typeof(DataVirtualizationMode), typeof(RadDataBoundListBox), new PropertyMetadata(DataVirtualizationMode.None));
        public static readonly DependencyProperty IsPullToRefreshEnabledProperty =
            DependencyProperty.Register("IsPullToRefreshEnabled", typeof(bool), typeof(RadDataBoundListBox), new PropertyMetadata(false));

        private const double PullDistance = 80;
        private VirtualizationStrategyDefinition strategy;
        private ScrollViewer scroller;
        private Point? pullStart;
        private bool syncing;

        public RadDataBoundListBox()
        {
            this.CheckedItems = new ObservableCollection<object>();
            this.CheckedItems.CollectionChanged += this.OnCheckedItemsChanged;
            this.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(this.OnScrollChanged));
            this.Template = CreateTemplate();
        }

        public event EventHandler<IsCheckModeActiveChangedEventArgs> IsCheckModeActiveChanged;
        public event EventHandler<EventArgs> DataRequested;
        public event EventHandler<EventArgs> RefreshRequested;

        public ObservableCollection<object> CheckedItems { get; private set; }

        public bool IsCheckModeActive
        {
            get { return (bool)this.GetValue(IsCheckModeActiveProperty); }
            set { this.SetValue(IsCheckModeActiveProperty, value); }
        }

        public object EmptyContent
        {
            get { return this.GetValue(EmptyContentProperty); }
            set { this.SetValue(EmptyContentProperty, value); }
        }

        public DataTemplate ListFooterTemplate
        {
            get { return (DataTemplate)this.GetValue(ListFooterTemplateProperty); }
            set { this.SetValue(ListFooterTemplateProperty, value); }
        }

        public DataVirtualizationMode DataVirtualizationMode
        {
            get { return (DataVirtualizationMode)this.GetValue(DataVirtualizationModeProperty); }
            set { this.SetValue(DataVirtualizationModeProperty, value); }
        }

        public bool IsPullToRefreshEnabled
        {
            get { return (bool)this.GetValue(IsPullToRefreshEnabledProperty); }
            set { this.SetValue(IsPullToRefreshEnabledProperty, value); }
        }

        public bool IsPullToRefreshLoading { get; private set; }

        /// <summary>
        /// In this stub the flag is only stored and read nowhere, so items come and go as in a
        /// plain WPF ListBox, unlike Telerik's RadDataBoundListBox, where it makes the list fill
        /// its viewport with items asynchronously.
        /// </summary>
        public bool IsAsyncBalanceEnabled { get; set; }

        public VirtualizationStrategyDefinition VirtualizationStrategyDefinition
        {
            get
            {
                return this.strategy;
            }
            set
            {
                this.strategy = value;
                if (value != null)
                {
                    this.ItemsPanel = value.CreatePanel();
                }
            }
        }

        public void StopPullToRefreshLoading(bool updateLastRefreshTime)
        {
            this.StopPullToRefreshLoading(updateLastRefreshTime, false);
        }

        public void StopPullToRefreshLoading(bool updateLastRefreshTime, bool scrollToTop)
        {
            this.IsPullToRefreshLoading = false;
            if (updateLastRefreshTime)
            {
                this.LastRefreshTime = DateTime.Now;
            }

            if (scrollToTop && this.scroller != null)
            {
                this.scroller.ScrollToTop();
            }
        }

        public DateTime LastRefreshTime { get; private set; }

        /// <summary>Scrolls the item (or the first item of a group) into view.</summary>
        public virtual void BringIntoView(object item)
        {
            this.ScrollIntoView(item);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadDataBoundListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadDataBoundListBoxItem;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!this.IsCheckModeActive || this.syncing)
            {
                return;
            }

            this.syncing = true;
            foreach (object item in e.RemovedItems)
            {
                this.CheckedItems.Remove(item);
            }

            foreach (object item in e.AddedItems)
            {
                this.CheckedItems.Add(item);
            }

            this.syncing = false;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            this.pullStart = e.GetPosition(this);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (this.pullStart.HasValue && this.IsPullToRefreshEnabled && !this.IsPullToRefreshLoading &&
                (this.scroller == null || this.scroller.VerticalOffset <= 0) &&
                e.GetPosition(this).Y - this.pullStart.Value.Y > PullDistance)
            {
                this.IsPullToRefreshLoading = true;
                this.RefreshRequested?.Invoke(this, EventArgs.Empty);
            }

            this.pullStart = null;
        }

        /// <summary>The EmptyContent while there are no items, the items, then the list footer, in one scroll viewer.</summary>
        private static ControlTemplate CreateTemplate()
        {
            var empty = new FrameworkElementFactory(typeof(ContentPresenter), "empty");
            empty.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(EmptyContentProperty));
            empty.SetValue(DockPanel.DockProperty, Dock.Top);
            var footer = new FrameworkElementFactory(typeof(ContentPresenter));
            footer.SetValue(ContentPresenter.ContentTemplateProperty, new TemplateBindingExtension(ListFooterTemplateProperty));
            footer.SetValue(DockPanel.DockProperty, Dock.Bottom);
            footer.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnFooterMouseUp));
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(empty);
            panel.AppendChild(footer);
            panel.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            var scroll = new FrameworkElementFactory(typeof(ScrollViewer));
            scroll.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBindingExtension(ScrollViewer.HorizontalScrollBarVisibilityProperty));
            scroll.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBindingExtension(ScrollViewer.VerticalScrollBarVisibilityProperty));
            scroll.AppendChild(panel);
            var template = new ControlTemplate(typeof(RadDataBoundListBox)) { VisualTree = scroll };
            var hasItems = new Trigger { Property = HasItemsProperty, Value = true };
            hasItems.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed, "empty"));
            template.Triggers.Add(hasItems);
            return template;
        }

        /// <summary>In manual on-demand mode, a tap on the footer asks for more data.</summary>
        private static void OnFooterMouseUp(object sender, MouseButtonEventArgs e)
        {
            RadDataBoundListBox list = (RadDataBoundListBox)((FrameworkElement)sender).TemplatedParent;
            if (list.DataVirtualizationMode == DataVirtualizationMode.OnDemandManual)
            {
                list.DataRequested?.Invoke(list, EventArgs.Empty);
            }
        }

        /// <summary>In automatic mode, data is asked for while the end of the list is in view (an empty list included).</summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this.scroller = e.OriginalSource as ScrollViewer ?? this.scroller;
            DataVirtualizationMode mode = this.DataVirtualizationMode;
            bool horizontal = this.strategy is StackVirtualizationStrategyDefinition && this.strategy.Orientation == Orientation.Horizontal;
            double viewport = horizontal ? e.ViewportWidth : e.ViewportHeight;
            double end = horizontal ? e.HorizontalOffset + e.ViewportWidth - e.ExtentWidth : e.VerticalOffset + e.ViewportHeight - e.ExtentHeight;
            if ((mode == DataVirtualizationMode.Automatic || mode == DataVirtualizationMode.OnDemandAutomatic) && viewport > 0 && end >= -1)
            {
                this.DataRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnCheckedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.syncing || this.SelectionMode == SelectionMode.Single)
            {
                return;
            }

            this.syncing = true;
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.UnselectAll();
            }
            else
            {
                foreach (object item in e.OldItems ?? new object[0])
                {
                    this.SelectedItems.Remove(item);
                }

                foreach (object item in e.NewItems ?? new object[0])
                {
                    this.SelectedItems.Add(item);
                }
            }

            this.syncing = false;
        }

        private static void OnIsCheckModeActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadDataBoundListBox list = (RadDataBoundListBox)d;
            bool active = (bool)e.NewValue;
            list.syncing = true;
            list.UnselectAll();
            list.SelectionMode = active ? SelectionMode.Multiple : SelectionMode.Single;
            list.syncing = false;
            if (!active)
            {
                list.CheckedItems.Clear();
            }

            list.IsCheckModeActiveChanged?.Invoke(list, new IsCheckModeActiveChangedEventArgs(active));
        }
    }
}
