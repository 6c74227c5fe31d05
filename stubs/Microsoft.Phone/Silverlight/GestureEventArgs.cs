// Stand-in for the Windows Phone platform: the event data of a tap gesture.
namespace System.Windows.Input
{
    public partial class GestureEventArgs : RoutedEventArgs
    {
    }
}
