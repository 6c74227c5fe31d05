/*
 * A host window that borrows the chart grid's font, places a caller-supplied element inside, and
 * raises OkClick when the user confirms. It can run modeless through Show(title, content) or
 * modally through the inherited ShowDialog, and the isModeless flag tells btOk_Click which path
 * applies. Every exit path detaches the hosted content from the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart
{
    public partial class DialogWindow : Window
    {
        public event EventHandler OkClick;

        /// <summary>
        /// Set only by Show(title, content); it stays false when the window is opened with
        /// ShowDialog.
        /// </summary>
        private bool isModeless;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DialogWindow(InternalGridChart _grid)
        {
            // The font is copied from the grid so the dialog text looks like the chart.
            this.FontFamily = _grid.FontFamily;
            this.FontSize = _grid.FontSize;
            this.FontStretch = _grid.FontStretch;
            this.FontStyle = _grid.FontStyle;
            this.FontWeight = _grid.FontWeight;
            InitializeComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Show(string title, FrameworkElement content)
        {
            cnt.Content = content;
            this.Title = title;
            this.btCancel.Content = RadarUtils.GetResStr("rsCancel");
            this.btOk.Content = RadarUtils.GetResStr("rsOk");
            // The parameterless this.Show() below resolves to Window.Show, not back to this
            // overload.
            isModeless = true;
            this.Show();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // In a modal window, setting DialogResult closes it and makes ShowDialog return true;
            // a modeless window would throw here, so the flag guards it.
            if (!isModeless)
                DialogResult = true;
            if (OkClick != null && (isModeless || this.DialogResult == true))
            {
                OkClick(this, new EventArgs());
            }
            // Detaching the content frees the element from this window, because a WPF element can
            // have only one logical parent.
            cnt.Content = null;
            // A modeless window has no DialogResult to close it, so it is closed explicitly.
            if (isModeless)
                this.Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Clearing the content here also covers Cancel and the title-bar close button.
            cnt.Content = null;
        }        

    }
}
