/*
 * End page of the turnstile-and-slide demo; it sets no animation properties, and its cancel
 * handler returns to the current example through the shared MainViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.QSF.WP;


namespace MetroPageTransitions
{
    public partial class TurnstileAndSlideTransitionEndPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        // Constructor
        public TurnstileAndSlideTransitionEndPage()
        {
            InitializeComponent();
        }
        
        private void Cancel_Click(object sender, EventArgs e)
        {
            MainViewModel.Instance.NavigateToCurrentExample();
        }
    }
}
