// Stand-in for the charting library's axis factory used by SydeMex.CyriTia.WPF.Chart (base of its TAxisFactoryRS).
using System.Collections.Generic;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// Makes the axes a chart asks for. AxisType.Axis gives a category axis, the other types a linear
    /// one. With AutoDataRanged the chart refreshes an axis' range each time a series is attached.
    /// </summary>
    public class TAxisFactory
    {
        public TAxisFactory(Chart AChart)
        {
            Chart = AChart;
            AutoDataRanged = true;
        }

        public Chart Chart { get; private set; }

        public bool AutoDataRanged { get; set; }

        public virtual Axis GetAxis(AxisOrientation AOrientation, AxisType AAxisType)
        {
            foreach (IAxis a in Chart.Axes)
            {
                Axis axis = a as Axis;
                if (axis != null && axis.Orientation == AOrientation && axis.AxisType == AAxisType)
                    return axis;
            }
            if (AAxisType == AxisType.Axis)
                return new CategoryAxis { Orientation = AOrientation };
            return new LinearAxis { Orientation = AOrientation };
        }

        public virtual void SetCategoryCollectionInner(Axis axis, Series ASeries)
        {
            CategoryAxis catAx = axis as CategoryAxis;
            if (catAx != null)
                catAx.CreateCategoryCollectionInner = axis.Orientation == AxisOrientation.X
                    ? Chart.CreateCategoryCollectionInnerX : Chart.CreateCategoryCollectionInnerY;
        }

        /// <summary>Categories along X and values along Y, whatever the point handler is.</summary>
        public virtual IDictionary<AxisOrientation, AxisType> GetAxisType(object AIDataPointHandler)
        {
            return new Dictionary<AxisOrientation, AxisType>
            {
                { AxisOrientation.X, AxisType.Axis },
                { AxisOrientation.Y, AxisType.Categorical }
            };
        }
    }
}
