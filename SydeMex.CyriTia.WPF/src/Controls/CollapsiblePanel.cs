/*
 * A titled content control whose template supplies a header button that toggles the content's
 * visibility, and a close button that collapses the whole panel and then raises MyCloseEvent. Both
 * handlers are attached in OnApplyTemplate, and either part may be missing from the template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A titled area of the grid: its header button folds the content away, its close button raises MyCloseEvent.</summary>
    public class CollapsiblePanel : ContentControl
    {
        static CollapsiblePanel()
        {
            // Lets a theme style keyed on this type supply the template with PART_Header and
            // PART_Close.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CollapsiblePanel), new FrameworkPropertyMetadata(typeof(CollapsiblePanel)));
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(CollapsiblePanel), new FrameworkPropertyMetadata(""));

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public event EventHandler MyCloseEvent;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var header = GetTemplateChild("PART_Header") as ButtonBase;
            if (header != null) header.Click += (s, e) =>
            {
                var content = Content as UIElement;
                // Only content that is a UIElement can be folded; other content is left as it is.
                if (content != null) content.SetVisible(content.Visibility != Visibility.Visible);
            };
            var close = GetTemplateChild("PART_Close") as ButtonBase;
            if (close != null) close.Click += (s, e) =>
            {
                Visibility = Visibility.Collapsed;
                if (MyCloseEvent != null) MyCloseEvent(this, EventArgs.Empty);
            };
        }
    }
}
