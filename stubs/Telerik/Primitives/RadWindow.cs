// Stand-in for the phone control vendor library (Telerik.Windows.Controls.Primitives): RadWindow, which shows its content in a WPF
// popup placed on its placement target, plays its open/close animations and raises the opening/closing events.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class RadWindow : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(RadWindow), new PropertyMetadata(false, OnIsOpenChanged));

        private readonly Popup popup;
        private readonly ContentPresenter host;
        private bool reverting;

        public RadWindow()
        {
            // The content is shown in the popup only, never in place.
            this.Template = new ControlTemplate(typeof(RadWindow));
            this.host = new ContentPresenter();
            this.popup = new Popup { Child = this.host, AllowsTransparency = true, Placement = System.Windows.Controls.Primitives.PlacementMode.Relative, StaysOpen = true };
            this.Placement = PlacementMode.CenterCenter;
        }

        public event EventHandler<CancelEventArgs> WindowOpening;
        public event EventHandler<EventArgs> WindowOpened;
        public event EventHandler<CancelEventArgs> WindowClosing;
        public event EventHandler<WindowClosedEventArgs> WindowClosed;

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }

        public RadAnimation OpenAnimation { get; set; }
        public RadAnimation CloseAnimation { get; set; }
        public PlacementMode Placement { get; set; }
        public UIElement PlacementTarget { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public Size WindowSize { get; set; }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadWindow window = (RadWindow)d;
            if (window.reverting)
            {
                return;
            }

            var args = new CancelEventArgs();
            bool open = (bool)e.NewValue;
            (open ? window.WindowOpening : window.WindowClosing)?.Invoke(window, args);
            if (args.Cancel)
            {
                window.reverting = true;
                window.IsOpen = !open;
                window.reverting = false;
                return;
            }

            if (open)
            {
                window.Open();
            }
            else
            {
                window.Close();
            }
        }

        private void Open()
        {
            this.host.Content = this.Content;
            this.host.Width = this.WindowSize.Width > 0 ? this.WindowSize.Width : double.NaN;
            this.host.Height = this.WindowSize.Height > 0 ? this.WindowSize.Height : double.NaN;
            UIElement target = this.PlacementTarget ?? (UIElement)Application.Current?.MainWindow ?? this;
            this.host.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size own = this.host.DesiredSize;
            Size area = target.RenderSize;
            int mode = (int)this.Placement;
            double[] factors = { 0, 0.5, 1 };
            this.popup.PlacementTarget = target;
            this.popup.HorizontalOffset = factors[mode % 3] * (area.Width - own.Width) + this.HorizontalOffset;
            this.popup.VerticalOffset = factors[mode / 3] * (area.Height - own.Height) + this.VerticalOffset;
            this.popup.IsOpen = true;
            if (this.OpenAnimation != null)
            {
                RadAnimationManager.Play(this.host, this.OpenAnimation);
            }

            this.WindowOpened?.Invoke(this, EventArgs.Empty);
        }

        private void Close()
        {
            Action finish = () =>
            {
                this.popup.IsOpen = false;
                this.host.Content = null;
                this.WindowClosed?.Invoke(this, new WindowClosedEventArgs());
            };

            if (this.CloseAnimation != null && this.popup.IsOpen)
            {
                RadAnimationManager.Play(this.host, this.CloseAnimation, finish);
            }
            else
            {
                finish();
            }
        }
    }
}
