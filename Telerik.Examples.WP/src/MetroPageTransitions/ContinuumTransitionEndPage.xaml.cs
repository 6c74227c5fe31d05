/*
 * Detail page reached from the continuum start page; it registers its header and title with the
 * continuum animation, and its cancel handler returns to the current example.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Telerik.Windows.Controls;
using Telerik.QSF.WP;

namespace MetroPageTransitions
{
    public partial class ContinuumTransitionEndPage : PhoneApplicationPage
    {
        // Constructor
        public ContinuumTransitionEndPage()
        {
            InitializeComponent();

            // Marks which elements the slide continuum animation treats as this page's header and
            // application header.
            this.SetValue(RadSlideContinuumAnimation.HeaderElementProperty, this.PageHeader);
            this.SetValue(RadSlideContinuumAnimation.ApplicationHeaderElementProperty, this.PageTitle);
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            MainViewModel.Instance.NavigateToCurrentExample();
        }
    }
}
