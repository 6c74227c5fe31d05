// Stand-in for the charting library's shared series/range holders used by SydeMex.CyriTia.WPF.Chart.
using System.Collections.Generic;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>Series registered with one or more axes; axes that share the list share their data.</summary>
    public class TSeriesList : List<ISeries>
    {
        public string Name { get; set; }
    }

    /// <summary>A numeric range grown by the values added to it; empty while Min and Max are NaN.</summary>
    public class TRangeDouble
    {
        public double Min { get; private set; } = double.NaN;
        public double Max { get; private set; } = double.NaN;

        public bool IsEmpty
        {
            get { return double.IsNaN(Min); }
        }

        public void Clear()
        {
            Min = Max = double.NaN;
        }

        public void Add(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return;
            if (IsEmpty || value < Min) Min = value;
            if (double.IsNaN(Max) || value > Max) Max = value;
        }

        /// <summary>The value as a number, or NaN when it is not numeric (a category).</summary>
        public static double ToDouble(object value)
        {
            if (value == null || value is string || !(value is IConvertible))
                return double.NaN;
            try
            {
                return Convert.ToDouble(value);
            }
            catch (FormatException)
            {
                return double.NaN;
            }
            catch (InvalidCastException)
            {
                return double.NaN;
            }
        }
    }
}
