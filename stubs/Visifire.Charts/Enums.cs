// Stand-in for the Visifire chart library (Visifire.Charts): how a series is drawn and the type of
// its X values.
namespace Visifire.Charts
{
    public enum RenderAs
    {
        Column,
        QuadraticCurve
    }

    public enum ChartValueTypes
    {
        Auto,
        DateTime
    }
}
