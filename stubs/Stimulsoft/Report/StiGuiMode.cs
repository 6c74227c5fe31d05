// Stand-in for the Stimulsoft reporting library: the GUI toolkit used for dialogs.
namespace Stimulsoft.Report
{
    public enum StiGuiMode
    {
        Gdi,
        Wpf
    }
}
