// Stand-in for the Windows Phone platform: Silverlight's UIElement.Tap, raised when an element is pressed and
// released without moving. WPF elements have no such event, so XAML attaches it as TapService.Tap.
using System;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Phone.Controls
{
    public static class TapService
    {
        private const double MaxMove = 10;
        private static Point? pressPoint;

        public static readonly RoutedEvent TapEvent =
            EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Direct, typeof(EventHandler<GestureEventArgs>), typeof(TapService));

        static TapService()
        {
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler((s, e) => pressPoint = e.GetPosition(null)), true);
            EventManager.RegisterClassHandler(typeof(UIElement), UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(OnUp), true);
        }

        public static void AddTapHandler(DependencyObject element, EventHandler<GestureEventArgs> handler)
        {
            ((UIElement)element).AddHandler(TapEvent, handler);
        }

        public static void RemoveTapHandler(DependencyObject element, EventHandler<GestureEventArgs> handler)
        {
            ((UIElement)element).RemoveHandler(TapEvent, handler);
        }

        // Every element on the route of a short press gets its own Tap.
        private static void OnUp(object sender, MouseButtonEventArgs e)
        {
            if (pressPoint.HasValue && (e.GetPosition(null) - pressPoint.Value).Length <= MaxMove)
            {
                ((UIElement)sender).RaiseEvent(new GestureEventArgs { RoutedEvent = TapEvent });
            }
        }
    }
}
