using System;
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The context of a calculation at one cell address: values of other cells reached from it
    /// (siblings), name lookups for expressions, and statistics helpers.
    /// </summary>
    public class TEvaluator
    {
        internal ICubeAddress fAddress;

        public TEvaluator(TCustomOLAPGrid AGrid, ICubeAddress AAddress)
        {
            fAddress = AAddress;
            fAddress.FGrid = AGrid;
        }

        /// <summary>The grid of the address (kept there: a field of a WPF type would keep this class from loading where WPF is absent).</summary>
        internal TCustomOLAPGrid fGrid { get { return fAddress.FGrid; } }

        public TCustomOLAPGrid Grid { get { return fGrid; } }
        public ICubeAddress Address { get { return fAddress; } }

        /// <summary>The calculated members in the address.</summary>
        public List<TCalculatedMember> CalculatedMembers
        {
            get { return fAddress.FLevelsAndMembers.Values.OfType<TCalculatedMember>().ToList(); }
        }

        /// <summary>The value of the cell at Address; null when it is empty.</summary>
        public object GetValue(ICubeAddress Address)
        {
            object v;
            return fGrid.Engine.GetCellValue(Address, out v) ? v : null;
        }

        /// <summary>The value at this cell's address with the members put in (a member of the Measures level swaps the measure).</summary>
        public object SiblingValue(TMember[] Members)
        {
            ICubeAddress a = fAddress.Clone();
            a.MeasureMode = null;
            foreach (TMember m in Members)
            {
                if (m == null) return null;
                if (m.MemberType == TMemberType.mtMeasure)
                {
                    TMeasure ms = fGrid.Measures.Find(m.UniqueName);
                    if (ms == null) return null;
                    a.Measure = ms;
                }
                else a.AddMember(m);
            }
            if (a.Measure != null) a.MeasureMode = a.Measure.ShowModes[0];
            return GetValue(a);
        }

        public object SiblingValue(TMember Member)
        {
            return SiblingValue(new TMember[] { Member });
        }

        /// <summary>The measure named by unique name ("[Measures].[Sales]") or display name ("Sales", "[Sales]"); null otherwise.</summary>
        public TMeasure FindMeasureByName(string Name)
        {
            if (string.IsNullOrEmpty(Name)) return null;
            string s = Name.Trim();
            TMeasure m = fGrid.Measures.Find(s);
            if (m != null) return m;
            if (s.StartsWith("[Measures].", StringComparison.OrdinalIgnoreCase)) s = s.Substring(11);
            if (s.StartsWith("[") && s.EndsWith("]")) s = s.Substring(1, s.Length - 2);
            return fGrid.Measures.FindByDisplayName(s);
        }

        public TLevel FindLevelByName(string Name)
        {
            return fGrid.Dimensions.FindLevel(Name);
        }

        public THierarchy FindHierarchyByName(string Name)
        {
            return fGrid.Dimensions.FindHierarchy(Name);
        }

        /// <summary>Least squares line y = a + b*x through the values at x = 0, 1, 2...</summary>
        public static void LinearTrend(IList<double> Data, out double a, out double b)
        {
            int n = Data.Count;
            a = b = 0;
            if (n == 0) return;
            double sx = 0, sy = 0, sxx = 0, sxy = 0;
            for (int i = 0; i < n; i++)
            {
                sx += i;
                sy += Data[i];
                sxx += (double)i * i;
                sxy += i * Data[i];
            }
            double d = n * sxx - sx * sx;
            b = d == 0 ? 0 : (n * sxy - sx * sy) / d;
            a = (sy - b * sx) / n;
        }

        public static double Median(IList<double> Values)
        {
            if (Values.Count == 0) return double.NaN;
            List<double> v = Values.OrderBy(x => x).ToList();
            int k = v.Count / 2;
            return v.Count % 2 == 1 ? v[k] : (v[k - 1] + v[k]) / 2;
        }

        /// <summary>The variance of the values: over n for a population, over n - 1 for a sample.</summary>
        public static double Variance(IList<double> Values, bool Population)
        {
            int n = Values.Count;
            if (n == 0 || (!Population && n < 2)) return double.NaN;
            double mean = Values.Average();
            double s = Values.Sum(x => (x - mean) * (x - mean));
            return s / (Population ? n : n - 1);
        }

        public static double StdDev(IList<double> Values, bool Population)
        {
            return Math.Sqrt(Variance(Values, Population));
        }

        /// <summary>The population covariance of two equally long series.</summary>
        public static double Covariance(double[] X, double[] Y)
        {
            int n = Math.Min(X.Length, Y.Length);
            if (n == 0) return double.NaN;
            double mx = X.Take(n).Average(), my = Y.Take(n).Average();
            double s = 0;
            for (int i = 0; i < n; i++) s += (X[i] - mx) * (Y[i] - my);
            return s / n;
        }

        /// <summary>The Pearson correlation coefficient of two equally long series.</summary>
        public static double Correlation(double[] X, double[] Y)
        {
            int n = Math.Min(X.Length, Y.Length);
            double sx = StdDev(X.Take(n).ToList(), true), sy = StdDev(Y.Take(n).ToList(), true);
            if (sx == 0 || sy == 0) return double.NaN;
            return Covariance(X, Y) / (sx * sy);
        }
    }
}
