// Stand-in for the Visifire chart library (Visifire.Charts): one point of a series, listed as its
// X and Y values.
namespace Visifire.Charts
{
    public partial class DataPoint
    {
        public object XValue { get; set; }

        public double YValue { get; set; }

        public override string ToString() => string.Format("{0}  {1:0.###}", XValue, YValue);
    }
}
