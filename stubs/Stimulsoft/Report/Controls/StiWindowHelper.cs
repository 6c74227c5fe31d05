// Stand-in for the Stimulsoft reporting library: finds the window that holds an element.
using System.Windows;

namespace Stimulsoft.Report.Controls
{
    public static class StiWindowHelper
    {
        public static Window FindWindow(DependencyObject element)
        {
            return Window.GetWindow(element);
        }
    }
}
