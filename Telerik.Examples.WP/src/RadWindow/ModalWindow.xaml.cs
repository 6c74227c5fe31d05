/*
 * Shows a dialog window opened by a button and closed by OK or Cancel. Each of these closes the
 * window and then passes its label to DialogClosed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.RadWindow
{
    public partial class ModalWindow : UserControl
    {
        public ModalWindow()
        {
            InitializeComponent();
            // Deferred to Loaded so the root visual has a rendered width; the height is passed as
            // NaN rather than a fixed value.
            this.Loaded += (sender, args) => window.WindowSize = new Size(Application.Current.RootVisual.RenderSize.Width, double.NaN);
        }

        void OKButtonClick(object sender, RoutedEventArgs e)
        {
            window.IsOpen = false;
            DialogClosed("OK");
        }

        void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            window.IsOpen = false;
            DialogClosed("Cancel");
        }

        void DialogClosed(string ClosedBy)
        {
            // DO NOT DELETE THIS METHOD. It is a skeleton for MVVM scenarios.
        }

        void OpenDialogButtonClick(object sender, RoutedEventArgs e)
        {
            window.IsOpen = true;
        }
    }
}
