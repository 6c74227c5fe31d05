/*
 * Lists the featured example groups from MainViewModel.Instance.Featured, bound once in the
 * constructor rather than on Loaded. On each selection change it sets a RadTurnstileTransition on
 * the current page. It then passes the selected group's header text to
 * ReportFeaturedControlSelected, reading the selected item as an ExampleGroupViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Telerik.QSF.WP
{
	public partial class FeaturedControl : UserControl
    {
        public FeaturedControl()
        {
            this.InitializeComponent();

            this.BindFeaturedItems();
        }

        private void BindFeaturedItems()
        {
            this.listFeaturedExamples.ItemsSource = MainViewModel.Instance.Featured;
        }

        private void listFeaturedExamples_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MainViewModel.Instance.CurrentPage.SetValue(RadTransitionControl.TransitionProperty, new RadTurnstileTransition());

            this.ReportFeaturedControlSelected((this.listFeaturedExamples.SelectedItem as ExampleGroupViewModel).HeaderText);
        }

        private void ReportFeaturedControlSelected(string ControlName)
        {
        }

    }
}
