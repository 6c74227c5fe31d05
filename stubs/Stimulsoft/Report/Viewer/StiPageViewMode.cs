// Stand-in for the Stimulsoft reporting library: how the viewer lays out pages.
namespace Stimulsoft.Report.Viewer
{
    public enum StiPageViewMode
    {
        SinglePage,
        Continuous,
        MultiplePages
    }
}
