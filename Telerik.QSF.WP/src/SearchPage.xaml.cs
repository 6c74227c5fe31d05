/*
 * Hosts the example search control and puts focus in its search box as soon as the control loads,
 * so typing can start immediately. The app bar offers only Cancel.
 */
using Telerik.QSF;
using Telerik.QSF.WP;
using Telerik.Windows.Controls;
using System.Windows;

namespace Telerik.QSF.WP
{
    public partial class SearchPage : QSFPage
    {
        public SearchPage()
        {
            InitializeComponent();
        }

        public const string Uri = "/Telerik.QSF.WP;component/Pages/SearchPage.xaml";

        protected override ApplicationBarButtons AppBarButtons
        {
            get
            {
                return ApplicationBarButtons.Cancel;
            }
        }

        /// <summary>
        /// Focus is requested on Loaded rather than in the constructor, because only then is the
        /// control in the visual tree.
        /// </summary>
        private void ExampleSearchControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.SearchControl.FocusSearch();
        }
    }
}
