/*
 * Hosts every example of the selected group as a pivot item and keeps the group's CurrentExample
 * in step with the visible item. The page adds a view-code button plus favorites and info menu
 * items to the base set, and the base constructor creates them through these overrides before this
 * constructor runs. Menu clicks are dispatched on the item's text. A single menu item flips its
 * label between adding and removing a favorite whenever the current example or its favorite state
 * changes. Tapping the header grid opens the group's home page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using System.ComponentModel;
using Telerik.QSF.WP;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using Microsoft.Phone.Controls;

namespace Telerik.QSF.WP
{
    public partial class ExampleGroupPage : QSFPage
    {
        public const string Uri = "/Telerik.QSF.WP;component/Pages/ExampleGroupPage.xaml";
        /// <summary>
        /// Label that the favorites menu item shows while the current example is already a
        /// favorite. It is also the key the click dispatch matches on.
        /// </summary>
        public const string RemoveFromFavoritesText = "remove from favorites";

        public ExampleGroupPage()
        {
            this.InitializeComponent();
            // Runs after the base constructor has added the menu items, so the favorites item can
            // already be found and relabelled.
            this.UpdateFavoritesMenuText();

            this.BuildExamples();

            // The handler is attached only after the pivot is populated and its desired index is
            // set.
            this.ExamplesHost.SelectionChanged += this.OnExamplesHostSelectionChanged;
            this.ExamplesHost.DataContext = this.DataContext;
		}

        protected override ApplicationBarButtons AppBarButtons
        {
            get
            {
                return base.AppBarButtons | ApplicationBarButtons.ViewCode;
            }
        }

        protected override ApplicationMenuItems AppMenuItems
        {
            get
            {
                return base.AppMenuItems | ApplicationMenuItems.Favorites | ApplicationMenuItems.Info;
            }
        }

        protected override void HandleApplicationMenuItemClick(ApplicationBarMenuItem item)
        {
            switch (item.Text)
            {
                // Feedback and purchase only navigate, and they return before the favorites label
                // refresh.
                case FeedbackItemText:
                case PurchaseItemText:
                    MainViewModel.Instance.NavigateTo(item.Text);
                    return;
                // These cases match on the item's current label. The same menu item therefore adds
                // or removes a favorite depending on the label UpdateFavoritesMenuText last gave
                // it.
                case FavoritesItemText:
                    MainViewModel.Instance.AddCurrentExampleAsFavorite();
                    break;
                case RemoveFromFavoritesText:
                    MainViewModel.Instance.RemoveCurrentExampleFromFavorites();
                    break;
                case InfoItemText:
                    MainViewModel.Instance.NavigateTo(new NavigationInfo("/Telerik.QSF.WP;component/Pages/ExampleInfoPage.xaml"));
                    break;
            }

            // Relabels the item after a favorite change so the next click performs the opposite
            // action.
            this.UpdateFavoritesMenuText();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);

            // Skipped in the designer, so the title is read from the live view model only at run
            // time.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                this.ExamplesHost.Title = MainViewModel.Instance.SelectedExamples.HeaderText.ToUpper();
            }
		}

        protected override void HandleApplicationBarButtonClick(ApplicationBarIconButton button)
        {
            if (button.Text == ViewCodeButtonText)
            {
                MainViewModel.Instance.NavigateTo(new NavigationInfo("/Telerik.QSF.WP;component/Pages/ViewCodePage.xaml"));
            }
            else
            {
                base.HandleApplicationBarButtonClick(button);
            }
        }

        private void BuildExamples()
        {
            // Stays 0 when the group's CurrentExample is not among its examples, so the first
            // pivot item is shown.
            int selectedIndex = 0;
            ExampleGroupViewModel group = MainViewModel.Instance.SelectedExamples;

            for (int i = 0; i < group.Examples.Count; i++)
            {
                ExampleViewModel viewModel = group.Examples[i];

                // Create item and initialize it.
                PivotItem item = new PivotItem();
                item.Header = viewModel.HeaderText;
                // Each example builds its content here, so every pivot item gets its content up
                // front.
                item.Content = viewModel.CreateContent();
                
                // Add to the pivot.                
                this.ExamplesHost.Items.Add(item);                       
                
                if(viewModel == group.CurrentExample)
                {
                    selectedIndex = i;
                }
            }

            // Receives the position of the current example. For example, when it is the third of
            // five examples, the pivot opens on index 2.
            this.ExamplesHost.DesiredSelectedIndex = selectedIndex;
        }

        private void OnExamplesHostSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ExampleGroupViewModel group = MainViewModel.Instance.SelectedExamples;
            int selectedIndex = this.ExamplesHost.SelectedIndex;
            List<ExampleViewModel> examples = group.Examples;

            // The bounds check ignores -1 and any index past the end of the examples list, leaving
            // CurrentExample untouched.
            if (selectedIndex >= 0 && selectedIndex < examples.Count)
            {
                group.CurrentExample = examples[selectedIndex];
                this.UpdateFavoritesMenuText();
            }
        }

        /// <summary>
        /// Looks up the menu item by its present label, so only the label currently showing is
        /// swapped. If neither label is found, nothing changes.
        /// </summary>
        private void UpdateFavoritesMenuText()
        {
            ExampleViewModel example = MainViewModel.Instance.SelectedExamples.CurrentExample;
            if (example.IsFavorite)
            {
                ApplicationBarMenuItem favoriteItem = this.FindApplicationBarMenuItem(FavoritesItemText);
                if (favoriteItem != null)
                {
                    favoriteItem.Text = RemoveFromFavoritesText;
                }
            }
            else
            {
                ApplicationBarMenuItem removeFromFavoritesItem = this.FindApplicationBarMenuItem(RemoveFromFavoritesText);
                if (removeFromFavoritesItem != null)
                {
                    removeFromFavoritesItem.Text = FavoritesItemText;
                }
            }
        }

        private void Grid_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Only a tap on the header grid opens the group home page; a drag does not.
            if (e.IsTapGesture())
            {
                MainViewModel.Instance.NavigateTo(new NavigationInfo(ExampleGroupHomePage.Uri));
            }
        }
    }
}
