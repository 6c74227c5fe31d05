// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): small controls built on their plain WPF
// counterparts (context menu, busy indicator, panels, toggle switch, hub tiles, QR barcode text, slide view).
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Telerik.Windows.Controls
{
    /// <summary>Template selector with the vendor's name; same contract as the WPF one.</summary>
    public class DataTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
    }

    public class RadContextMenuItem : MenuItem
    {
        public object Content
        {
            get { return this.Header; }
            set { this.Header = value; }
        }
    }

    /// <summary>Context menu attached to an element; opened by WPF on right click (the phone's hold).</summary>
    public class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, OnContextMenuChanged));

        public new event EventHandler Closed;

        public static RadContextMenu GetContextMenu(DependencyObject element)
        {
            return (RadContextMenu)element.GetValue(ContextMenuProperty);
        }

        public static void SetContextMenu(DependencyObject element, RadContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
        }

        protected override void OnClosed(RoutedEventArgs e)
        {
            base.OnClosed(e);
            this.Closed?.Invoke(this, EventArgs.Empty);
        }

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element != null)
            {
                element.ContextMenu = (ContextMenu)e.NewValue;
            }
        }
    }

    /// <summary>Shown only while IsRunning; its content is the busy text.</summary>
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsRunningProperty =
            DependencyProperty.Register("IsRunning", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false, (d, e) => ((UIElement)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public RadBusyIndicator()
        {
            this.Visibility = Visibility.Collapsed;
        }

        public bool IsRunning
        {
            get { return (bool)this.GetValue(IsRunningProperty); }
            set { this.SetValue(IsRunningProperty, value); }
        }

        /// <summary>
        /// AnimationStyle is stored but never used, since the stub shows only its content. The
        /// library picks the busy animation from this value.
        /// </summary>
        public AnimationStyle AnimationStyle { get; set; }
    }

    public class RadUniformGrid : UniformGrid
    {
        public int NumberOfRows
        {
            get { return this.Rows; }
            set { this.Rows = value; }
        }

        public int NumberOfColumns
        {
            get { return this.Columns; }
            set { this.Columns = value; }
        }
    }

    public class RadWrapPanel : WrapPanel
    {
    }

    public class RadDockPanel : DockPanel
    {
    }

    public class RadToggleSwitch : CheckBox
    {
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        /// <summary>
        /// Header is a plain property that nothing displays. The library's toggle switch shows its
        /// header.
        /// </summary>
        public object Header { get; set; }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            this.CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(true));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            this.CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(false));
        }
    }

    /// <summary>Hub tile base: shows its first face once loaded; while not frozen, a timer calls Update every UpdateInterval.</summary>
    public abstract class RadHubTileBase : ContentControl
    {
        public static readonly DependencyProperty IsFrozenProperty =
            DependencyProperty.Register("IsFrozen", typeof(bool), typeof(RadHubTileBase), new PropertyMetadata(false, (d, e) => ((RadHubTileBase)d).timer.IsEnabled = !(bool)e.NewValue));

        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        protected RadHubTileBase()
        {
            this.timer.Tick += (s, e) => this.Update();
            this.Loaded += (s, e) => this.timer.IsEnabled = !this.IsFrozen;
            this.Loaded += (s, e) => { if (this.Content == null) this.Update(); };
            this.Unloaded += (s, e) => this.timer.Stop();
        }

        public bool IsFrozen
        {
            get { return (bool)this.GetValue(IsFrozenProperty); }
            set { this.SetValue(IsFrozenProperty, value); }
        }

        /// <summary>
        /// Title is kept but nothing in this stub displays it, whereas the library's hub tiles show
        /// their title.
        /// </summary>
        public object Title { get; set; }

        public TimeSpan UpdateInterval
        {
            get { return this.timer.Interval; }
            set { this.timer.Interval = value; }
        }

        protected abstract void Update();
    }

    /// <summary>Flips between its front and back content.</summary>
    public class RadCustomHubTile : RadHubTileBase
    {
        private bool showingBack = true;

        public object FrontContent { get; set; }
        public object BackContent { get; set; }

        protected override void Update()
        {
            this.showingBack = !this.showingBack && this.BackContent != null;
            this.Content = this.showingBack ? this.BackContent : this.FrontContent;
        }
    }

    /// <summary>Shows its items one after another.</summary>
    public class RadCycleHubTile : RadHubTileBase
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(RadCycleHubTile));

        private int index = -1;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        protected override void Update()
        {
            IList items = this.ItemsSource as IList ?? new ArrayList();
            if (items.Count > 0)
            {
                this.index = (this.index + 1) % items.Count;
                this.Content = items[this.index];
            }
        }
    }

    /// <summary>No QR encoder here: the control shows the text it was given.</summary>
    public class RadBarcodeQR : ContentControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(RadBarcodeQR), new PropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
    }

    /// <summary>One item at a time out of ItemsSource, moved with MoveToNextItem/MoveToPreviousItem.</summary>
    public class RadSlideView : ListBox
    {
        private const double SwipeDistance = 80;
        private double? swipeStart;

        public static readonly DependencyProperty TransitionModeProperty =
            DependencyProperty.Register("TransitionMode", typeof(SlideViewTransitionMode), typeof(RadSlideView), new PropertyMetadata(SlideViewTransitionMode.Slide));

        public RadSlideView()
        {
            var panel = new FrameworkElementFactory(typeof(Grid));
            this.ItemsPanel = new ItemsPanelTemplate(panel);
        }

        public event EventHandler<EventArgs> RefreshRequested;

        public SlideViewTransitionMode TransitionMode
        {
            get { return (SlideViewTransitionMode)this.GetValue(TransitionModeProperty); }
            set { this.SetValue(TransitionModeProperty, value); }
        }

        public int CurrentIndex
        {
            get { return this.SelectedIndex; }
            set { this.SelectedIndex = value; }
        }

        public bool IsPullToRefreshEnabled { get; set; }

        // The stand-in does not animate: moving with or without animation is the same move.
        public void MoveToNextItem(bool animate)
        {
            this.MoveToNextItem();
        }

        public void MoveToPreviousItem(bool animate)
        {
            this.MoveToPreviousItem();
        }

        public void MoveToNextItem()
        {
            if (this.Items.Count > 0)
            {
                this.SelectedIndex = (this.SelectedIndex + 1) % this.Items.Count;
            }
        }

        public void MoveToPreviousItem()
        {
            if (this.Items.Count > 0)
            {
                this.SelectedIndex = (this.SelectedIndex - 1 + this.Items.Count) % this.Items.Count;
            }
        }

        /// <summary>
        /// updateLastRefreshTime is ignored because no last refresh time is kept here. The library
        /// records that time for its pull-to-refresh indicator when the argument is true.
        /// </summary>
        public void StopPullToRefreshLoading(bool updateLastRefreshTime)
        {
            this.IsPullToRefreshLoading = false;
        }

        public bool IsPullToRefreshLoading { get; private set; }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (this.SelectedIndex < 0 && this.Items.Count > 0)
            {
                this.SelectedIndex = 0;
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((UIElement)element).Visibility = item == this.SelectedItem ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            foreach (object item in this.Items)
            {
                UIElement container = this.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (container != null)
                {
                    container.Visibility = item == this.SelectedItem ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            this.swipeStart = e.GetPosition(this).X;
        }

        /// <summary>A swipe moves to the next or previous item; a right swipe on the first item asks for a refresh.</summary>
        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            double delta = this.swipeStart.HasValue ? e.GetPosition(this).X - this.swipeStart.Value : 0;
            this.swipeStart = null;
            if (delta < -SwipeDistance)
            {
                this.MoveToNextItem();
            }
            else if (delta > SwipeDistance && this.SelectedIndex > 0)
            {
                this.MoveToPreviousItem();
            }
            else if (delta > SwipeDistance && this.IsPullToRefreshEnabled && !this.IsPullToRefreshLoading)
            {
                this.IsPullToRefreshLoading = true;
                this.RefreshRequested?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
