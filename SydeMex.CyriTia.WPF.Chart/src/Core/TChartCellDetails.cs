using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// One point of a chart: its cube address, its X and Y values (a number on a measure axis, the
    /// unique name of a member on a category axis), the members and values that color, size and
    /// shape it, and the measure values it was made from.
    /// </summary>
    public class TChartCellDetails
    {
        internal ICubeAddress FAddress;
        internal List<KeyValuePair<TMeasure, double>> FValues = new List<KeyValuePair<TMeasure, double>>();

        public TChartCellDetails(ICubeAddress AAddress)
        {
            FAddress = AAddress;
            ColorValue = double.NaN;
            SizeValue = double.NaN;
        }

        public ICubeAddress Address { get { return FAddress; } }
        public object XValue { get; internal set; }
        public object YValue { get; internal set; }
        public TMember ColorMember { get; internal set; }
        public TMember SizeMember { get; internal set; }
        public TMember ShapeMember { get; internal set; }
        public double ColorValue { get; internal set; }
        public double SizeValue { get; internal set; }

        /// <summary>The point's members, then each measure with its formatted value, one per line.</summary>
        public string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < FAddress.LevelsCount; i++)
                    sb.AppendLine(FAddress.Levels(i).Hierarchy.DisplayName + ": " + FAddress.Members(i).DisplayName);
                foreach (KeyValuePair<TMeasure, double> v in FValues)
                    sb.AppendLine(v.Key.DisplayName + ": " + v.Key.FormatValue(v.Value, null));
                return sb.ToString().TrimEnd();
            }
        }

        internal void AddValue(TMeasure Measure, double Value)
        {
            if (!FValues.Any(v => v.Key == Measure))
                FValues.Add(new KeyValuePair<TMeasure, double>(Measure, Value));
        }

        /// <summary>
        /// Makes the point's row of the underlying-data table: a member caption per hierarchy and
        /// a value per measure, keyed by unique name; the column captions are added to the lists.
        /// </summary>
        public void MakeUnderlyingData(Dictionary<string, string> MeasureColumns, Dictionary<string, string> DimensionColumns,
            out Dictionary<string, object> Row)
        {
            Row = new Dictionary<string, object>();
            for (int i = 0; i < FAddress.LevelsCount; i++)
            {
                THierarchy h = FAddress.Levels(i).Hierarchy;
                DimensionColumns[h.UniqueName] = h.DisplayName;
                Row[h.UniqueName] = FAddress.Members(i).DisplayName;
            }
            foreach (KeyValuePair<TMeasure, double> v in FValues)
            {
                MeasureColumns[v.Key.UniqueName] = v.Key.DisplayName;
                Row[v.Key.UniqueName] = v.Value;
            }
        }
    }
}
