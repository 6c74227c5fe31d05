// Stand-in for the Windows Phone platform: NavigationEventArgs.NavigationMode of Silverlight, which
// WPF's NavigationEventArgs lacks. PhoneApplicationFrame records the mode of each navigation.
using System.Runtime.CompilerServices;

namespace System.Windows.Navigation
{
    public static partial class NavigationEventArgsExtensions
    {
        static readonly ConditionalWeakTable<NavigationEventArgs, object> modes = new ConditionalWeakTable<NavigationEventArgs, object>();

        internal static void SetNavigationMode(NavigationEventArgs e, NavigationMode mode)
        {
            modes.Remove(e);
            modes.Add(e, mode);
        }

        extension(NavigationEventArgs e)
        {
            // A navigation no phone frame has seen is a new one.
            public NavigationMode NavigationMode => modes.TryGetValue(e, out object mode) ? (NavigationMode)mode : NavigationMode.New;
        }
    }
}
