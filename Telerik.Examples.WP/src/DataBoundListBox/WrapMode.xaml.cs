/*
 * Shows popular photos in a grid or a horizontal strip, with manual load-more paging and a check
 * mode. Each display starts from an empty list: OnDisplayed requests page 1 and switches the list
 * to manual on-demand loading, and OnHidden resets the page counter and clears the photos. Tapping
 * the load-more control sets it to Busy; the next delivery returns it to Normal and appends the
 * photos. After seven pages, loading stops. Entering check mode replaces the app bar with an
 * add-to-cart button and locks the parent Pivot; leaving check mode restores both.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Examples.Data;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Telerik.QSF.WP;

namespace Telerik.Examples.WP.DataBoundListBox
{
	public partial class WrapMode : ListExampleBase
    {
        private ObservableCollection<Telerik.Examples.Data.Photo> source;
        /// <summary>
        /// Number of pages requested so far. It is incremented before each request, so the first
        /// request asks for page 1.
        /// </summary>
        private int loadedPagesCount = 0;
        private Telerik.Examples.Data.PhotoQueryContext deliveredContext;
        /// <summary>
        /// Remembered from the last tap so PhotoDataDelivered can take the control out of its Busy
        /// state. It stays null until the first tap.
        /// </summary>
        private LoadMoreControl ctrLoadMore;

        public WrapMode()
        {
            this.InitializeComponent();
            this.PrepareSource();
        }

        protected override bool EnableAsyncBalance
        {
            get { return true; }
        }

        protected override RadDataBoundListBox ListBox
        {
            get { return this.listBox; }
        }

        protected override string ExampleName
        {
            get { return "DataBoundListBox.WrapMode"; }
        }

        protected override void OnHidden()
        {
			base.OnHidden();
            // Resetting the counter and clearing the photos means the next display starts again
            // from page 1.
            this.loadedPagesCount = 0;
			this.source.Clear();
            FiveHundredPxAPI.RequestFailed -= FiveHundredPxAPI_RequestFailed;
        }

        protected override void OnDisplayed()
        {
            base.OnDisplayed();
            FiveHundredPxAPI.RequestFailed += FiveHundredPxAPI_RequestFailed;
            this.listBox.EmptyContent = "Loading...";
            this.RequestData();
            // Manual mode shows a load-more control instead of loading automatically while
            // scrolling.
            this.listBox.DataVirtualizationMode = Telerik.Windows.Controls.DataVirtualizationMode.OnDemandManual;
        }

        protected override System.Collections.IEnumerable CreateItemsSource()
        {
            return this.source;
        }

        private void PrepareSource()
        {
            this.source = new ObservableCollection<Photo>();
        }

        private void RequestData()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                DisplayNoInternetConnectionMessage();
            }
            else
            {
                this.loadedPagesCount++;
                try
                {
                    FiveHundredPxAPI.BeginGetPhotosByCategory("popular", this.loadedPagesCount, new PhotoContextDeliveredCallback(PhotoDataDelivered));
                }
                catch (System.Net.WebException e)
                {
                    DisplayNoInternetConnectionMessage();
                }
            }
        }

        private void PhotoDataDelivered(PhotoQueryContext context)
        {
            if (this.ctrLoadMore != null)
            {
                VisualStateManager.GoToState(this.ctrLoadMore, "Normal", false);
            }
            foreach (var photo in context.Photos)
            {
                this.source.Add(photo);
            }
            // With the counter incremented before each request, this is true once the seventh page
            // has arrived. Turning virtualization off removes the load-more control.
            if (this.loadedPagesCount >= 7)
            {
                this.listBox.DataVirtualizationMode = Telerik.Windows.Controls.DataVirtualizationMode.None;
            }
        }

        private void listBox_DataRequested(object sender, EventArgs e)
        {
            // Matches the limit in PhotoDataDelivered, so no page past the seventh is requested.
            if (this.loadedPagesCount < 7)
            {
                this.RequestData();
            }
        }

        private void ResetAppBar()
        {
            // Unlocking the Pivot lets sideways swipes change pages again once check mode ends.
            ElementTreeHelper.FindVisualAncestor<Pivot>(this).IsLocked = false;
            this.listBox.CheckedItems.Clear();
            (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.Buttons.Clear();
            (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.MenuItems.Clear();
            (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.BackgroundColor = (Application.Current.Resources["AppBarBackground"] as SolidColorBrush).Color;
            MainViewModel.Instance.CurrentPage.UpdateAppBar();
        }

        private void UpdateAppBar()
        {
            var appBar = (MainViewModel.Instance.CurrentPage as Microsoft.Phone.Controls.PhoneApplicationPage).ApplicationBar;
            appBar.MenuItems.Clear();
            appBar.Buttons.Clear();
            // Blue background while in check mode; ResetAppBar restores the value from the
            // AppBarBackground resource.
            appBar.BackgroundColor = Color.FromArgb(255, 0, 166, 223);
            ElementTreeHelper.FindVisualAncestor<Pivot>(this).IsLocked = true;

            Microsoft.Phone.Shell.ApplicationBarIconButton button = new Microsoft.Phone.Shell.ApplicationBarIconButton(new Uri("DataBoundListBox/Images/add-to-cart.png", UriKind.Relative));
            button.Text = "add to cart";
            button.Click += (param0, param1) =>
                {
                    string messageString;
                    if (this.listBox.CheckedItems.Count > 0)
                    {
                        messageString = "This is just a demo!" + System.Environment.NewLine + "Visit 500px.com for the ability to buy the pictres visible here.";
                    }
                    else
                    {
                        messageString = "Please, select any items to add to your cart";
                    }

                    Telerik.Windows.Controls.RadMessageBox.Show(messageString, MessageBoxButtons.OK, null, null, false, true, HorizontalAlignment.Stretch, VerticalAlignment.Top,
                        e =>
                        {
                            // Check mode is left only when something was checked. Leaving it runs
                            // ResetAppBar through listBox_IsCheckModeActiveChanged.
                            if (this.listBox.CheckedItems.Count > 0)
                            {
                                this.listBox.IsCheckModeActive = false;
                            }
                        });
                };
            (MainViewModel.Instance.CurrentPage as Microsoft.Phone.Controls.PhoneApplicationPage).ApplicationBar.Buttons.Add(button);
        }

        private void listBox_IsCheckModeActiveChanged(object sender, Telerik.Windows.Controls.IsCheckModeActiveChangedEventArgs e)
        {
            if (e.CheckBoxesVisible)
            {
                this.UpdateAppBar();
                imgCheckMode.Opacity = 0.5d;
            }
            else
            {
                this.ResetAppBar();
                imgCheckMode.Opacity = 1d;
            }
        }

        private void imgCheckMode_Tap(object sender, GestureEventArgs e)
        {
            listBox.IsCheckModeActive = true;
        }

        private void imgToggleLayoutMode_Tap(object sender, GestureEventArgs e)
        {
            // Switches between the wrap layout and a stack layout with Horizontal orientation, and
            // swaps in the matching item template from LayoutRoot's resources.
            if (listBox.VirtualizationStrategyDefinition is WrapVirtualizationStrategyDefinition)
            {
                // Hide the items of the ListBox control 
                this.listBox.ItemsSource = null;

                Telerik.Windows.Controls.StackVirtualizationStrategyDefinition verticalStackStrategy = new Telerik.Windows.Controls.StackVirtualizationStrategyDefinition();
                verticalStackStrategy.Orientation = System.Windows.Controls.Orientation.Horizontal;

                this.listBox.VirtualizationStrategyDefinition = verticalStackStrategy;
                this.listBox.ItemTemplate = LayoutRoot.Resources["StackModeDataTemplate"] as DataTemplate;

                // Rebinding the same collection after the swap makes the list recreate its items
                // with the new strategy and template.
                this.listBox.ItemsSource = this.source;
            }
            else
            {
                // Hide the items of the ListBox control
                this.listBox.ItemsSource = null;

                Telerik.Windows.Controls.WrapVirtualizationStrategyDefinition wrapVirtStrategyDef = new Telerik.Windows.Controls.WrapVirtualizationStrategyDefinition();
                wrapVirtStrategyDef.Orientation = System.Windows.Controls.Orientation.Vertical;

                this.listBox.VirtualizationStrategyDefinition = wrapVirtStrategyDef;
                this.listBox.ItemTemplate = LayoutRoot.Resources["WrapModeDataTemplate"] as DataTemplate;

                this.listBox.ItemsSource = this.source;
            }
        }

        private void ctrLoadMore_Tap(object sender, GestureEventArgs e)
        {
            this.ctrLoadMore = sender as LoadMoreControl;
            // The control stays Busy until PhotoDataDelivered sets it back to Normal.
            VisualStateManager.GoToState(this.ctrLoadMore, "Busy", false);
        }

        private void DisplayNoInternetConnectionMessage()
        {
            // Dispatched because this can be called from API callbacks. It hides all example
            // content behind the error text.
            this.Dispatcher.BeginInvoke(() =>
            {
                ErrorNotificationBlock.Text = ListExampleBase.NoInternetConnectionMessage;
                ExampleContent.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        private void FiveHundredPxAPI_RequestFailed(object sender, EventArgs e)
        {
            this.DisplayNoInternetConnectionMessage();
        }
    }
}
