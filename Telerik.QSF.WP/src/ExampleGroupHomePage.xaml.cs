/*
 * Landing panorama for the selected example group. It binds the list and the panorama to that
 * group and marks the tapped entry for the continuum transition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.QSF.WP;
using Microsoft.Phone.Shell;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Telerik.QSF.WP
{
    public partial class ExampleGroupHomePage : QSFPage
    {
        public const string Uri = "/Telerik.QSF.WP;component/Pages/ExampleGroupHomePage.xaml";

        public ExampleGroupHomePage()
        {
            this.InitializeComponent();

            ExampleGroupViewModel examples = MainViewModel.Instance.SelectedExamples;            

            // Initialize controls.
            this.panorama.DefaultItem = this.examplesItem;

            this.examplesList.DataContext = examples;
            this.panorama.DataContext = examples;
            // The title is the group view model object itself, not a string.
            this.panorama.Title = examples;
        }

        private void examplesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Registering the selected item's container as the continuum element lets the
            // transition animate that entry when navigation leaves the page.
            this.SetValue(RadContinuumAnimation.ContinuumElementProperty, this.examplesList.ItemContainerGenerator.ContainerFromItem(this.examplesList.SelectedItem));
        }
    }
}
