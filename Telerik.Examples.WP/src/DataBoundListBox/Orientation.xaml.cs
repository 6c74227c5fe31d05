/*
 * Displays a paged, check-enabled list of items fetched from an OData service in 20-item pages.
 * When the list control raises DataRequested, radDataBoundListBox_DataRequested calls LoadItems,
 * which issues one query at a time and records the skip offset. ebayItemsCollection_LoadCompleted
 * moves back to the UI thread, appends the results to the bound collection, then clears
 * requestIssued so another page can be requested. Turning on check mode swaps the page's
 * application bar for a single add-to-cart button and locks the parent Pivot; turning it off
 * restores both through ResetAppBar.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using Telerik.Examples.WP.EBayOData;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using Telerik.QSF.WP;

namespace Telerik.Examples.WP.DataBoundListBox
{
    public partial class Orientation : ListExampleBase
    {
        const int CountOfItemsToLoad = 20;

        /// <summary>
        /// Built once by InitializeDataServices and shared by every page request and its EndExecute
        /// call.
        /// </summary>
        private EBayData dataServiceContext;
        /// <summary>
        /// The same instance is handed to the list through CreateItemsSource, so appending here is
        /// what makes new items appear.
        /// </summary>
        private ObservableCollection<Item> itemsSource;
        /// <summary>
        /// Offset for the next request's $skip. It is advanced as soon as a request is sent, not
        /// when it completes, so offsets never repeat.
        /// </summary>
        private int currentEndIndex = 0;
        /// <summary>
        /// Allows only one query in flight; set by the DataRequested handler and cleared when a
        /// response is handled.
        /// </summary>
        private bool requestIssued = false;

        public Orientation()
        {
            this.InitializeComponent();

            this.itemsSource = new ObservableCollection<Item>();
            this.radDataBoundListBox.IsCheckModeActiveChanged += this.radDataBoundListBox_IsCheckModeActiveChanged;
            this.radDataBoundListBox.ManipulationCompleted += this.radDataBoundListBox_ManipulationCompleted;
            this.InitializeDataServices();
        }

        void radDataBoundListBox_IsCheckModeActiveChanged(object sender, IsCheckModeActiveChangedEventArgs e)
        {
            // Check boxes just appeared: dim the activator, lock the Pivot so sideways swipes
            // don't change pages while checking, and replace the app bar contents with one green
            // button.
            if (e.CheckBoxesVisible)
            {
                activateCheckBoxesElement.Opacity = 0.3d; 
                var appBar = (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar;
                appBar.MenuItems.Clear();
                appBar.Buttons.Clear();
                appBar.BackgroundColor = Color.FromArgb(255, 51, 153, 51);
                ElementTreeHelper.FindVisualAncestor<Pivot>(this).IsLocked = true;

                ApplicationBarIconButton button = new ApplicationBarIconButton(new Uri("DataBoundListBox/Images/add-to-cart.png", UriKind.Relative));
                button.Text = "add to cart";
                button.Click += (param0, param1) =>
                {
                    string messageString;
                    if (this.radDataBoundListBox.CheckedItems.Count > 0)
                    {
                        messageString = "Selected items have been added to your cart!";
                    }
                    else
                    {
                        messageString = "Please, select any items to add to your cart";
                    }

                    // The callback leaves check mode only when something was checked. That runs
                    // the else branch below, which clears the checks and restores the app bar.
                    // With nothing checked, the user stays in check mode.
                    RadMessageBox.Show(messageString, MessageBoxButtons.OK, null, null, false, true, HorizontalAlignment.Stretch, VerticalAlignment.Top,
                        e1 =>
                        {
                            if (this.radDataBoundListBox.CheckedItems.Count > 0)
                            {
                                this.radDataBoundListBox.IsCheckModeActive = false;
                            }
                        });
                };
                (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.Buttons.Add(button);
            }
            else
            {
                activateCheckBoxesElement.Opacity = 1d;
                ElementTreeHelper.FindVisualAncestor<Pivot>(this).IsLocked = false;
                this.ResetAppBar();
            }
        }

        private void ResetAppBar()
        {
            // Checked items are cleared first so the list starts empty the next time check mode is
            // entered.
            this.radDataBoundListBox.CheckedItems.Clear();
            (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.Buttons.Clear();
            (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.MenuItems.Clear();
            (MainViewModel.Instance.CurrentPage as PhoneApplicationPage).ApplicationBar.BackgroundColor = (Application.Current.Resources["AppBarBackground"] as SolidColorBrush).Color;
            // Clearing the buttons removed the page's normal ones, so the page is asked to rebuild
            // its own bar.
            MainViewModel.Instance.CurrentPage.UpdateAppBar();
        }

        void radDataBoundListBox_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // A flick that is mostly horizontal is marked handled, so ancestor handlers of this
            // routed event don't react to it. Vertical flicks still pass through.
            if (e.IsInertial && Math.Abs(e.FinalVelocities.LinearVelocity.X) > Math.Abs(e.FinalVelocities.LinearVelocity.Y))
            {
                e.Handled = true;
            }
        }

        protected override System.Collections.IEnumerable CreateItemsSource()
        {
            return this.itemsSource;
        }

        protected override RadDataBoundListBox ListBox
        {
            get
            {
                return this.radDataBoundListBox;
            }
        }

        protected override string ExampleName
        {
            get { return "DataBoundListBox.Orientation"; }
        } 

        private void InitializeDataServices()
        {
            this.dataServiceContext = new EBayData(new Uri("http://ebayodata.cloudapp.net/"));
        }

        private void ebayItemsCollection_LoadCompleted(IAsyncResult result)
        {
            // The service callback may arrive off the UI thread, and itemsSource is bound to the
            // list, so all of the work is marshalled through the Dispatcher.
            this.Dispatcher.BeginInvoke(() =>
            {
                if (!result.IsCompleted)
                {
                    DisplayNoInternetConnectionMessage();
                    this.requestIssued = false;
                    // Turning off data virtualization stops further DataRequested events, so a
                    // failed request does not trigger repeated retries.
                    this.DisableVirtualization();
                    return;
                }

                IEnumerable<EBayOData.Item> itemsCollection = null;
                try
                {
                    // EndExecute throws when the request failed, and that path shows the
                    // connection message.
                    itemsCollection = this.dataServiceContext.EndExecute<EBayOData.Item>(result);
                }
                catch(Exception ev)
                {
                    DisplayNoInternetConnectionMessage();
                    this.requestIssued = false;
                    return;
                }
                
                foreach (var item in itemsCollection)
                {
                    this.itemsSource.Add(item);
                }

                // Example: with 20 items per page, currentEndIndex reaches 200 after ten requests,
                // which is not above 200. The eleventh request lifts it to 220, so on-demand
                // loading stops once about 220 items have been requested.
                if (this.currentEndIndex > 200)
                {
                    this.DisableVirtualization();
                }

                this.requestIssued = false;
            });
        }

        private void DisableVirtualization()
        {
            this.radDataBoundListBox.DataVirtualizationMode = DataVirtualizationMode.None;
        }

        private void LoadItems(int count)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                this.DisplayNoInternetConnectionMessage();
                return;
            }

            // The page size goes into $top and the running offset into $skip, so each call asks
            // for the next block after everything already requested.
            System.Uri uri = new Uri(string.Format("/Items?$filter=SecondaryCategoryId%20eq%20%27617%27%20and%20User/TopRatedSeller%20eq%20true&$top={0}&$skip={1}", count, this.currentEndIndex), UriKind.Relative);
            this.dataServiceContext.BeginExecute<EBayOData.Item>(uri, this.ebayItemsCollection_LoadCompleted, null);
            this.currentEndIndex += count;
        }

        void radDataBoundListBox_DataRequested(object sender, EventArgs e)
        {
            // Requests raised while a query is still pending are ignored. The list raises
            // DataRequested again later, when it needs more items.
            if (this.requestIssued)
            {
                return;
            }

            this.LoadItems(CountOfItemsToLoad);
            this.requestIssued = true;
        }

        private void activateCheckBoxesElement_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Check mode is entered only on a tap, and only when there is at least one item to
            // check.
            if (e.IsTapGesture() && this.itemsSource.Count > 0)
            {
                this.radDataBoundListBox.IsCheckModeActive = true;
            }
        }

        private void mainImage_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // The failing image sits inside an item container; that container's content is the
            // bound Item, whose GalleryUrl is pointed at a local placeholder picture.
            var currenItem = ElementTreeHelper.FindVisualAncestor<RadDataBoundListBoxItem>(sender as DependencyObject);
            (currenItem.Content as Item).GalleryUrl = "Images/Orientation/na-image.png";
        }

        private void DisplayNoInternetConnectionMessage()
        {
            // Dispatched because this is also called from background service callbacks. It hides
            // the whole example content behind the error text.
            this.Dispatcher.BeginInvoke(() =>
            {
                ErrorNotificationBlock.Text = ListExampleBase.NoInternetConnectionMessage;
                ExampleContent.Visibility = System.Windows.Visibility.Collapsed;
            });
        }
    }
}
