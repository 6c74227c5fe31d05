using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Visifire.Gauges;

namespace Visifire.Commons
{
    /// <summary>
    /// Base of every gauge element: knows its Gauge, carries tool tip text and an optional hyperlink.
    /// </summary>
    public abstract class VisifireElement : Control
    {
        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(VisifireElement), new PropertyMetadata(OnToolTipTextPropertyChanged));

        /// <summary>
        /// The gauge this element belongs to; set by the gauge when the element joins one of its collections.
        /// </summary>
        public Gauge Gauge { get; internal set; }

        public virtual string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// A changed text makes a shown tool tip stale, so it is hidden until the mouse moves again.
        /// </summary>
        internal virtual void OnToolTipTextPropertyChanged(string newValue)
        {
            if (Gauge != null)
                Gauge._toolTip.Hide();
        }

        public virtual string TextParser(string unParsed)
        {
            return Helper.GetFormattedMultilineText(unParsed);
        }

        public virtual string ParseToolTipText(string unParsed)
        {
            return TextParser(unParsed);
        }

        /// <summary>
        /// Shows the gauge's tool tip over the element while the mouse is on it. The gauge's own text wins over the element's.
        /// </summary>
        protected void AttachToolTip(Gauge gauge, VisifireElement element)
        {
            if (_toolTipHandler != null)
                element.MouseMove -= _toolTipHandler;

            _toolTipHandler = (sender, e) =>
            {
                Gauge g = element.Gauge ?? gauge;
                if (g == null)
                    return;

                string text = string.IsNullOrEmpty(g.ToolTipText) ? element.ParseToolTipText(element.ToolTipText) : g.ToolTipText;

                if (string.IsNullOrEmpty(text))
                    g._toolTip.Hide();
                else
                    g._toolTip.Show(text, e.GetPosition(g));
            };

            element.MouseMove += _toolTipHandler;
            element.MouseLeave -= HideToolTip;
            element.MouseLeave += HideToolTip;
        }

        internal void AttachHref(FrameworkElement element, string href, HrefTargets target)
        {
            if (string.IsNullOrEmpty(href))
                return;

            _hrefHandler = (sender, e) => OpenHref(element, href, target);
            element.MouseLeftButtonUp += _hrefHandler;
            element.Cursor = Cursors.Hand;
        }

        internal void DetachHref(FrameworkElement element, string href, HrefTargets target)
        {
            if (_hrefHandler == null)
                return;

            element.MouseLeftButtonUp -= _hrefHandler;
            element.ClearValue(CursorProperty);
            _hrefHandler = null;
        }

        /// <summary>
        /// _self navigates the hosting frame when there is one; every other target, or no frame, opens the link outside.
        /// </summary>
        private static void OpenHref(FrameworkElement element, string href, HrefTargets target)
        {
            Uri uri = new Uri(href, UriKind.RelativeOrAbsolute);
            NavigationService navigation = NavigationService.GetNavigationService(element);

            if (navigation != null && (target == HrefTargets._self || !uri.IsAbsoluteUri))
                navigation.Navigate(uri);
            else if (uri.IsAbsoluteUri)
                Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }

        private static void OnToolTipTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VisifireElement)d).OnToolTipTextPropertyChanged((string)e.NewValue);
        }

        private static void HideToolTip(object sender, MouseEventArgs e)
        {
            Gauge gauge = ((VisifireElement)sender).Gauge;
            if (gauge != null)
                gauge._toolTip.Hide();
        }

        private MouseEventHandler _toolTipHandler;
        private MouseButtonEventHandler _hrefHandler;
    }
}
