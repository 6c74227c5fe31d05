/*
 * A ListBox base that finds its VirtualizingStackPanel items host on its first layout pass and
 * exposes it through ItemsHost. It also offers an empty virtual selection hook for subclasses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.QSF.WP
{
    public class QSFListBox : ListBox
    {
        private VirtualizingStackPanel itemsHost;

        public QSFListBox()
        {
            this.DefaultStyleKey = typeof(QSFListBox);

            this.SelectionChanged += this.OnSelectionChanged; ;
            this.LayoutUpdated += this.QSFListBox_LayoutUpdated;
        }

        public VirtualizingStackPanel ItemsHost
        {
            get
            {
                return this.itemsHost;
            }
        }

        protected virtual void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs once: the handler is removed after the first pass whether or not a panel was found,
        /// so ItemsHost stays null if none existed then.
        /// </summary>
        private void QSFListBox_LayoutUpdated(object sender, EventArgs e)
        {
            if (this.itemsHost == null)
            {
                this.itemsHost = this.FindVisualDescendant<VirtualizingStackPanel>();
            }

            this.LayoutUpdated -= this.QSFListBox_LayoutUpdated;
        }
    }
}
