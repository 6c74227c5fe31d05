/*
 * Base page for the app's screens. It sets its data context to the shared MainViewModel, builds
 * the application bar from flags that subclasses override, and routes taps and bar clicks to
 * navigation. The constructor builds the bar, so the overridden AppBarButtons and AppMenuItems are
 * read before the subclass constructor body runs. On arrival each page records itself as
 * MainViewModel's current page, and while loaded it listens to the main frame's Navigating event
 * to restore the inner-screens background. A tap on an element whose data context is a
 * NavigationInfo navigates to it, unless the gesture moved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Telerik.Windows;
using System.IO.IsolatedStorage;
using Telerik.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Resources;

namespace Telerik.QSF.WP
{
    public class QSFPage : PhoneApplicationPage
    {
        /// <summary>
        /// These labels also serve as identifiers: click handlers compare button and menu item text
        /// against them, so changing a label changes what its click does.
        /// </summary>
        public const string HomeButtonText = "home";
        public const string AllControlsButtonText = "all controls";

        public const string CancelButtonText = "cancel";
        public const string SearchButtonText = "search";
        public const string ViewCodeButtonText = "view code";
        public const string InfoItemText = "view info";
        public const string FavoritesItemText = "add to favorites";
        public const string FeedbackItemText = "feedback";
        public const string PurchaseItemText = "purchase";
        public const string ShareItemText = "share";

        /// <summary>
        /// Compared with the navigated URI's original string to decide what happens to the frame
        /// background.
        /// </summary>
        private static readonly string AllExamplesPageUri = "/Telerik.QSF.WP;component/Pages/AllExamplesPage.xaml";

        private bool isLoaded;
        /// <summary>
        /// Set once a manipulation moves, so the mouse-up that follows is treated as a drag rather
        /// than a tap.
        /// </summary>
        private bool manipulated;

        public QSFPage()
        {
            this.Loaded += this.OnLoaded;
            this.Unloaded += this.OnUnloaded;

            // Every page shares the single MainViewModel instance as its data context.
            this.DataContext = MainViewModel.Instance;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Reads the virtual AppBarButtons and AppMenuItems, which C# dispatches to
                // subclass overrides before the subclass constructor has run. Overrides therefore
                // must not depend on fields that the subclass constructor sets.
                this.UpdateAppBar();
            }
        }

        /// <summary>
        /// Read on navigation to decide whether the All Examples page gets the inner-screens brush.
        /// </summary>
        public virtual bool HasBackground
        {
            get
            {
                return false;
            }
        }

        public bool IsLoaded
        {
            get { return isLoaded; }
        }

        protected virtual ApplicationBarButtons AppBarButtons
        {
            get
            {
                // Search is the default button, and pages add more flags on top of
                // base.AppBarButtons.
                return ApplicationBarButtons.Search;
            }
        }

        protected virtual ApplicationMenuItems AppMenuItems
        {
            get
            {
                return ApplicationMenuItems.None;
            }
        }

        protected override void OnManipulationStarted(System.Windows.Input.ManipulationStartedEventArgs e)
        {
            base.OnManipulationStarted(e);

            // Cleared at the start of every gesture, so only movement within the current gesture
            // counts.
            manipulated = false;
        }

        protected override void OnManipulationDelta(System.Windows.Input.ManipulationDeltaEventArgs e)
        {
            base.OnManipulationDelta(e);
            manipulated = true;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
		{
		    base.OnNavigatedTo(e);

            MainViewModel.Instance.CurrentPage = this;

            // Any page other than the All Examples page clears the frame background. That page
            // sets the inner-screens brush only when HasBackground is true, and otherwise leaves
            // whatever background the frame already had.
            if (e.Uri.OriginalString != AllExamplesPageUri)
            {
                MainViewModel.Instance.MainFrame.Background = null;
            }
            else if (this.HasBackground)
            {
                    MainViewModel.Instance.MainFrame.Background = ((Brush)Application.Current.Resources["InnerScreensBrush"]);
            }
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // A tap that moved is a scroll or swipe and does not navigate.
            if (manipulated)
            {
                return;
            }

            // Walks up from the tapped element to the nearest NavigationInfo data context, so a
            // tap anywhere inside a templated item navigates with that item's info.
            NavigationInfo info = QSFHelper.FindDataContext<NavigationInfo>(e.OriginalSource as DependencyObject);
            if (info != null)
            {
                MainViewModel.Instance.NavigateTo(info);
            }
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.isLoaded = true;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Subscribed only while loaded and removed on unload, so only pages in the visual
                // tree react to frame navigation.
                MainViewModel.Instance.MainFrame.Navigating += this.OnMainFrameNavigating;
            }
        }

        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.isLoaded = false;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                MainViewModel.Instance.MainFrame.Navigating -= this.OnMainFrameNavigating;
            }
        }

        /// <summary>
        /// Does nothing by default; pages with menu items override it and match on the item text.
        /// </summary>
        protected virtual void HandleApplicationMenuItemClick(ApplicationBarMenuItem menuITem)
        {
        }

        protected virtual void HandleApplicationBarButtonClick(ApplicationBarIconButton button)
        {
		    if (button.Text == CancelButtonText)
			{
                // Cancel goes back only when there is history; otherwise nothing happens.
                if (this.NavigationService.CanGoBack)
                {
                    this.NavigationService.GoBack();
                }
			}
		    else
			{
                // Any other button text, such as search, is passed to MainViewModel.NavigateTo as
                // the navigation key.
                MainViewModel.Instance.NavigateTo(button.Text);
			}
        }

        /// <summary>
        /// Matches on exact, case-sensitive text. Returns null when the page has no bar or no item
        /// carries that label.
        /// </summary>
        protected ApplicationBarMenuItem FindApplicationBarMenuItem(string text)
        {
            if (this.ApplicationBar == null)
            {
                return null;
            }

            foreach (ApplicationBarMenuItem item in this.ApplicationBar.MenuItems)
            {
                if (item.Text == text)
                {
                    return item;
                }
            }

            return null;
        }

        protected ApplicationBarIconButton FindApplicationBarButton(string text)
        {
            if (this.ApplicationBar == null)
            {
                return null;
            }

            foreach (ApplicationBarIconButton item in this.ApplicationBar.Buttons)
            {
                if (item.Text == text)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Items are appended to the bar as it stands, and nothing already on it is removed.
        /// </summary>
        public void UpdateAppBar()
        {
            this.UpdateAppBarButtons();
            this.UpdateAppBarMenuItems();
        }

        private void UpdateAppBarMenuItems()
        {
            List<ApplicationBarMenuItem> menuItems = new List<ApplicationBarMenuItem>();
            ApplicationMenuItems appMenuItems = this.AppMenuItems;

            // Menu items are added in a fixed order: info, favorites, feedback, purchase, then
            // share.
            if ((appMenuItems & ApplicationMenuItems.Info) == ApplicationMenuItems.Info)
            {
                menuItems.Add(new ApplicationBarMenuItem(InfoItemText));
            }

            if ((appMenuItems & ApplicationMenuItems.Favorites) == ApplicationMenuItems.Favorites)
            {
                menuItems.Add(new ApplicationBarMenuItem(FavoritesItemText));
            }

            if ((appMenuItems & ApplicationMenuItems.Feedback) == ApplicationMenuItems.Feedback)
            {
                menuItems.Add(new ApplicationBarMenuItem(FeedbackItemText));
            }

            if ((appMenuItems & ApplicationMenuItems.Purchase) == ApplicationMenuItems.Purchase)
            {
                menuItems.Add(new ApplicationBarMenuItem(PurchaseItemText));
            }

            if ((appMenuItems & ApplicationMenuItems.Share) == ApplicationMenuItems.Share)
            {
                menuItems.Add(new ApplicationBarMenuItem(ShareItemText));
            }

            // With no menu flags set, no bar is created just for menu items.
            if (menuItems.Count == 0)
            {
                return;
            }

            // Add menu items.
            IApplicationBar bar = this.GetApplicationBar();
            foreach (ApplicationBarMenuItem item in menuItems)
            {
                bar.MenuItems.Add(item);
                item.Click += this.OnApplicationMenuItemClick;
            }
        }

        private void UpdateAppBarButtons()
        {
            List<ApplicationBarIconButton> buttons = new List<ApplicationBarIconButton>();
            ApplicationBarIconButton appBarButton;            
            ApplicationBarButtons buttonTypes = this.AppBarButtons;

            if ((buttonTypes & ApplicationBarButtons.Search) == ApplicationBarButtons.Search)
            {
                appBarButton = new ApplicationBarIconButton(new Uri("/Images/AppBarIcons/search.png", UriKind.Relative));
                appBarButton.Text = SearchButtonText;
                buttons.Add(appBarButton);
            }

            if ((buttonTypes & ApplicationBarButtons.ViewCode) == ApplicationBarButtons.ViewCode)
            {
                appBarButton = new ApplicationBarIconButton(new Uri("/Images/AppBarIcons/viewCode.png", UriKind.Relative));
                appBarButton.Text = ViewCodeButtonText;
                buttons.Add(appBarButton);
            }

            if ((buttonTypes & ApplicationBarButtons.Cancel) == ApplicationBarButtons.Cancel)
            {
                appBarButton = new ApplicationBarIconButton(new Uri("/Images/AppBarIcons/cancel.png", UriKind.Relative));
                appBarButton.Text = CancelButtonText;
                buttons.Add(appBarButton);
            }
                        
            // More than four buttons trips a debug assertion, and none of them are added.
            if (buttons.Count > 4)
            {
                Debug.Assert(false, "Maximum allowed number of ApplicationBar buttons is 4.");
            }
            else if(buttons.Count > 0)
            {
                // Add buttons.
                IApplicationBar bar = this.GetApplicationBar();
                foreach (ApplicationBarIconButton button in buttons)
                {
                    bar.Buttons.Add(button);
                    button.Click += this.OnApplicationBarButtonClick;
                }                
            }
        }

        private IApplicationBar GetApplicationBar()
        {
            // Created lazily, so a page with no buttons or menu items gets no bar. The
            // AppBarBackground resource must be a SolidColorBrush for its Color to be read.
            if (this.ApplicationBar == null)
            {
                // Setup ApplicationBar.
                ApplicationBar bar = new ApplicationBar(); 
                bar.IsVisible = true;
                bar.IsMenuEnabled = true;
                bar.BackgroundColor = (Application.Current.Resources["AppBarBackground"] as SolidColorBrush).Color;
                this.ApplicationBar = bar;
            }

            return this.ApplicationBar;
        }

        private void OnApplicationBarButtonClick(object sender, EventArgs e)
        {
		    // Forwards to the virtual handler so subclasses can intercept their own buttons before
		    // falling back to the base behaviour.
		    this.HandleApplicationBarButtonClick(sender as ApplicationBarIconButton);
        }

        private void OnApplicationMenuItemClick(object sender, EventArgs e)
        {
            this.HandleApplicationMenuItemClick(sender as ApplicationBarMenuItem);
        }

        private void OnMainFrameNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // Any navigation that is not cancelled sets the inner-screens brush on the frame.
            // OnNavigatedTo on the arriving page may then clear it or keep it.
            if (!e.Cancel)
            {                
                MainViewModel.Instance.MainFrame.Background = ((Brush)Application.Current.Resources["InnerScreensBrush"]);
            }
        }
    }    
}
