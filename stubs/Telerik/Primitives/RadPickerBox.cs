// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): the picker box (a button-like content
// control whose popup shows PopupContent and an optional application bar) and the application bar description it uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class ApplicationBarButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
    }

    public class ApplicationBarInfo
    {
        public ApplicationBarInfo()
        {
            this.Buttons = new Collection<ApplicationBarButton>();
        }

        public event EventHandler<ApplicationBarButtonClickEventArgs> ButtonClick;

        public Collection<ApplicationBarButton> Buttons { get; }

        internal void OnButtonClick(ApplicationBarButton button)
        {
            this.ButtonClick?.Invoke(this, new ApplicationBarButtonClickEventArgs(button));
        }
    }

    public class RadPickerBox : ContentControl
    {
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(RadPickerBox), new PropertyMetadata(false, OnIsPopupOpenChanged));
        public static readonly DependencyProperty PopupContentProperty =
            DependencyProperty.Register("PopupContent", typeof(object), typeof(RadPickerBox), null);

        private readonly Popup popup = new Popup { StaysOpen = false, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
        private readonly DockPanel panel = new DockPanel { Background = Brushes.Black };
        private readonly ContentPresenter presenter = new ContentPresenter();

        public RadPickerBox()
        {
            this.popup.PlacementTarget = this;
            this.popup.Child = this.panel;
            this.popup.Closed += (s, e) => this.IsPopupOpen = false;
        }

        public event EventHandler<CancelEventArgs> PopupOpening;
        public event EventHandler<EventArgs> PopupClosed;

        public bool IsPopupOpen
        {
            get { return (bool)this.GetValue(IsPopupOpenProperty); }
            set { this.SetValue(IsPopupOpenProperty, value); }
        }

        public object PopupContent
        {
            get { return this.GetValue(PopupContentProperty); }
            set { this.SetValue(PopupContentProperty, value); }
        }

        public ApplicationBarInfo ApplicationBarInfo { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            this.IsPopupOpen = true;
        }

        private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadPickerBox box = (RadPickerBox)d;
            if (!(bool)e.NewValue)
            {
                box.popup.IsOpen = false;
                box.PopupClosed?.Invoke(box, EventArgs.Empty);
                return;
            }

            var args = new CancelEventArgs();
            box.PopupOpening?.Invoke(box, args);
            if (args.Cancel)
            {
                box.IsPopupOpen = false;
                return;
            }

            DockPanel panel = box.panel;
            panel.Children.Clear();
            if (box.ApplicationBarInfo != null)
            {
                var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                foreach (ApplicationBarButton button in box.ApplicationBarInfo.Buttons)
                {
                    // Only the button's Text is shown and IconUri is ignored, whereas the
                    // library's application bar shows each button's icon.
                    var item = new Button { Content = button.Text };
                    ApplicationBarButton clicked = button;
                    ApplicationBarInfo info = box.ApplicationBarInfo;
                    item.Click += (s, a) => info.OnButtonClick(clicked);
                    bar.Children.Add(item);
                }

                DockPanel.SetDock(bar, Dock.Bottom);
                panel.Children.Add(bar);
            }

            box.presenter.Content = box.PopupContent;
            panel.Children.Add(box.presenter);
            box.popup.IsOpen = true;
        }
    }
}
