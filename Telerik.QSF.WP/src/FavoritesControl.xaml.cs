/*
 * Shows the user's favorite examples grouped under their owning groups, or a hint text and image
 * when there are none. On Loaded it reads MainViewModel.Instance.Favorites and collects each
 * distinct Owner. It then binds an ExamplesDataSource over those groups, with FavoritesFilter
 * deciding which entries appear.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Telerik.QSF.WP
{
    public partial class FavoritesControl : UserControl
    {
        public const string NO_FAVORITES_MESSAGE = "No favorites have been added yet. To add a favorite, use the 'add to favorites' option from the Application Bar menu of each example as shown on the image below.";
        public FavoritesControl()
        {
            this.InitializeComponent();

            this.txtNoFavorites.Text = NO_FAVORITES_MESSAGE;
            this.Loaded += new RoutedEventHandler(FavoritesControl_Loaded);
        }

        void FavoritesControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.BindFavorites();
        }

        private void BindFavorites()
        {
            // Returns early in design mode, leaving the list unbound.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            List<ExampleViewModel> favorites = MainViewModel.Instance.Favorites;
            if (favorites.Count == 0)
            {
                this.txtNoFavorites.Visibility = Visibility.Visible;
                this.addFavoriteImage.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtNoFavorites.Visibility = Visibility.Collapsed;
                this.addFavoriteImage.Visibility = Visibility.Collapsed;

                // Each owner is added once, in the order first met, so favorites A1, B1, A2 from
                // groups A and B yield [A, B].
                List<ExampleViewModel> groups = new List<ExampleViewModel>();
                foreach (ExampleViewModel favorite in favorites)
                {
                    ExampleViewModel owner = favorite.Owner;
                    if (!groups.Contains(owner))
                    {
                        groups.Add(owner);
                    }
                }

                ExamplesDataSource dataSource = new ExamplesDataSource(groups, new FavoritesFilter());
                dataSource.ShowGroups = true;
                this.listFavorites.ItemsSource = dataSource;
            }
        }


        private void listFavorites_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Sets the current page's RadTileAnimation container to this list on each
                // selection change.
                MainViewModel.Instance.CurrentPage.SetValue(Telerik.Windows.Controls.RadTileAnimation.ContainerToAnimateProperty, this.listFavorites);
            }
        }

        public class FavoritesFilter : IFilter
        {
            /// <summary>
            /// Keeps an entry that is itself a favorite, or one whose Owner is a favorite even if
            /// the entry is not. Together the two checks equal IsFavorite || Owner.IsFavorite, so a
            /// favorite group shows all its examples.
            /// </summary>
            public bool Filter(object instance)
            {
                ExampleViewModel model = instance as ExampleViewModel;

                if (!model.IsFavorite && model.Owner.IsFavorite)
                {
                    return true;
                }

                return model.IsFavorite;
            }
        }
    }
}
