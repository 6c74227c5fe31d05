// Stand-in for the Stimulsoft reporting library: a toolbar button; its flat look comes from the theme
// that StiThemesHelper loads.
using System.Windows.Controls;

namespace Stimulsoft.Report.Wpf
{
    public class RibbonButton : Button
    {
    }
}
