/*
 * Start page that shows a loading screen until MainViewModel's data is loaded, then adds a
 * MainContent. If the data is already loaded at construction, the content is added at once and the
 * loading screen is removed. Otherwise OnLoaded, or OnNavigatedTo when the query string carries
 * ExamplePath, calls LoadData and queues AddMainContent(true). That call keeps the content
 * invisible until its Loaded event, and only then reveals it and drops the loading screen. A new
 * ExamplePath navigation also installs a one-shot callback that opens the matching example.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;

using Telerik.QSF.WP;

namespace Telerik.Examples.WP
{
    public partial class MainPage : QSFPage
    {
        private MainContent mainContent;

        /// <summary>
        /// This page shows no application menu items and no application bar buttons.
        /// </summary>
        protected override ApplicationMenuItems AppMenuItems
        {
            get
            {
                return ApplicationMenuItems.None;
            }
        }

        protected override ApplicationBarButtons AppBarButtons
        {
            get
            {
                return ApplicationBarButtons.None;
            }
        }

        public MainPage()
        {
            InitializeComponent();

            // When the data is already loaded, the content is added without waiting and without
            // fading in.
            if (MainViewModel.Instance.IsDataLoaded)
            {
                this.AddMainContent(false);
            }

            MainViewModel.Instance.StartPage = this;
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            // Loaded data means the content was already added by the constructor, so nothing is
            // reloaded.
            if (MainViewModel.Instance.IsDataLoaded)
            {
                return;
            }

            MainViewModel.Instance.LoadData();

            // Queued on the dispatcher, so the content is added only after LoadData has returned
            // and this handler has finished.
            Dispatcher.BeginInvoke(() =>
            {
                this.AddMainContent(true);
            });
        }

        private void AddMainContent(bool waitForLoaded)
        {
            this.mainContent = new MainContent();
            // Opacity 0 keeps the new content hidden behind the loading screen until
            // OnMainContent_Loaded reveals it.
            if (waitForLoaded)
            {
                this.mainContent.Opacity = 0;
                this.mainContent.Loaded += this.OnMainContent_Loaded;
            }
            else
            {
                // With no wait, the loading screen is removed immediately so that only the content
                // remains.
                this.LayoutRoot.Children.Remove(this.loadingScreen);
            }

            this.LayoutRoot.Children.Add(this.mainContent);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Only navigations that carry ExamplePath load data here; other navigations rely on
            // the constructor or OnLoaded.
            if (this.NavigationContext.QueryString.ContainsKey("ExamplePath"))
            {
                if (MainViewModel.Instance.IsDataLoaded)
                {
                    return;
                }

                // Only a New navigation installs the redirect callback; other navigation modes
                // load data without opening an example.
                if (e.NavigationMode == NavigationMode.New)
                {
                    var examplePath = this.NavigationContext.QueryString["ExamplePath"];
                    // The callback runs for each loaded example. On the first one whose
                    // ContentType equals the path, it clears itself so it fires only once, passes
                    // the query string on as TileQueryString, and defers NavigateTo through the
                    // dispatcher.
                    MainViewModel.Instance.ExampleLoaded = (example) =>
                    {
                        if (example.ContentType == examplePath)
                        {
                            MainViewModel.Instance.ExampleLoaded = null;
                            example.NavigationInfo.TileQueryString = this.NavigationContext.QueryString;

                            this.Dispatcher.BeginInvoke(() =>
                            {
                                MainViewModel.Instance.NavigateTo(example);
                            });
                        }
                    };
                }

                MainViewModel.Instance.LoadData();

                Dispatcher.BeginInvoke(() =>
                {
                    this.AddMainContent(true);
                });
            }
        }

        private void OnMainContent_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing keeps a later Loaded from running the reveal again.
            this.mainContent.Loaded -= this.OnMainContent_Loaded;

            // Deferred so that the reveal and the loading screen's removal run after this Loaded
            // handler returns.
            Dispatcher.BeginInvoke(() =>
            {
                this.mainContent.Opacity = 1;
                this.LayoutRoot.Children.Remove(this.loadingScreen);
            });
        }
    }
}
