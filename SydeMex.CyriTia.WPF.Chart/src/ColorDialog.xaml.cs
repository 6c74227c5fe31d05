/*
 * A window whose presenter's OK click sets DialogResult to true, which closes the window and makes
 * a ShowDialog call on it return true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// Interaction logic for ColorDialog.xaml
    /// </summary>
    public partial class ColorDialog : Window
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ColorDialog()
        {
            InitializeComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DialogWindowPresenter_OkClick(object sender, EventArgs e)
        {
            // Setting DialogResult is valid only while the window is shown with ShowDialog; it
            // closes the window immediately.
            this.DialogResult = true;
        }
    }
}
