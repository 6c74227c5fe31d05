/*
 * Shows eight transition images in a slide view, starting in Flip mode, and switches the
 * transition mode between Flip and Slide from two checked handlers.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.SlideView
{
    public partial class Transitions : UserControl
    {
        public Transitions()
        {
            InitializeComponent();

            string[] itemsSource = new string[8];

            // Image names run from transitions-1.jpg to transitions-8.jpg.
            for (int i = 0; i < 8; i++)
            {
                itemsSource[i] = "Images/Transitions/transitions-" + (i + 1) + ".jpg";
            }
            slideView.DataContext = itemsSource;

            this.slideView.TransitionMode = SlideViewTransitionMode.Flip;
        }

        private void OnFlipTransitionChecked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still loading the XAML, before the
            // slideView field is set.
            if (this.slideView == null)
            {
                return;
            }

            this.slideView.TransitionMode = SlideViewTransitionMode.Flip;
        }

        private void OnSlideTransitionChecked(object sender, RoutedEventArgs e)
        {
            if (this.slideView == null)
            {
                return;
            }

            this.slideView.TransitionMode = SlideViewTransitionMode.Slide;
        }
    }
}
