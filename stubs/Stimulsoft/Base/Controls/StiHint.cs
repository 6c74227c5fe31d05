// Stand-in for the Stimulsoft reporting library: a menu header that also shows its text as a hint (tool tip).
using System.Windows.Controls;

namespace Stimulsoft.Base.Controls
{
    public static class StiHint
    {
        public static object CreateHint(string text)
        {
            return new TextBlock { Text = text, ToolTip = text };
        }
    }
}
