// Stand-in for the Stimulsoft reporting library: the GUI mode chosen for the library's own dialogs.
namespace Stimulsoft.Report.Helper
{
    public static class StiSelectGuiHelper
    {
        public static StiGuiMode GuiMode { get; private set; }

        public static void SelectGui(StiGuiMode guiMode)
        {
            GuiMode = guiMode;
        }
    }
}
