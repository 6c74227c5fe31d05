/*
 * Gives a ContentControl popup-like members, so it can be placed and shown on a Canvas. IsOpen
 * maps onto Visibility, the two offsets map onto the Canvas Left and Top attached properties, and
 * Child maps onto Content.
 */
using SydeMex.CyriTia.WPF.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SydeMex.CyriTia.WPF;

namespace SydeMex.CyriTia.WPF
{
    public class TPopup : ContentControl
    {
        private bool _IsOpen = default(bool);

        public TPopup() { }

        /// <summary>
        /// Any exception from the base property-change processing is caught and dropped, so a
        /// failing change does not reach the caller.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            DependencyProperty dp = e.Property;
            DependencyProperty compare = null;
            compare = Popup.IsOpenProperty;

            try
            {
                base.OnPropertyChanged(e);
            }

            catch (Exception Ex)
            {
                //Ignore this exception, since internal popup code thrown it
            }
        }

        /// <summary>
        /// This is the exception-swallowing route for opening and closing; assigning IsOpen
        /// directly lets errors propagate.
        /// </summary>
        internal void SetIsOpen(Boolean Arg)
        {
            try
            {
                IsOpen = Arg;
            }
            catch (Exception Ex)
            {
                //Ignore this exception, since internal popup code thrown it
            }
        }

        public bool IsOpen
        {
            get
            {
                // Hidden reads as closed just like Collapsed. Closing always uses Collapsed, so a
                // closed popup takes no layout space.
                return Visibility == Visibility.Visible;
            }
            set
            {
                if (value)
                    Visibility = Visibility.Visible;
                else
                    Visibility = Visibility.Collapsed;
            }
        }

        public double HorizontalOffset
        {
            // Canvas.GetLeft returns NaN when Left was never set, so an unpositioned popup reports
            // NaN. The values only move the control when its parent is a Canvas.
            get { return (double)Canvas.GetLeft(this); }
            set { Canvas.SetLeft(this, value); }
        }

        public double VerticalOffset
        {
            get { return (double)Canvas.GetTop(this); }
            set { Canvas.SetTop(this, value); }
        }

        public Object Child
        {
            get { return Content; }
            set { Content = (Object)value; }
        }
    }
}
