using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>Least-squares polynomial fits for chart trends (linear, quadratic, cubic).</summary>
    public static class TrendFit
    {
        /// <summary>The polynomial degree of a trend kind.</summary>
        public static int Degree(TTrendType TrendType)
        {
            switch (TrendType)
            {
                case TTrendType.Quadre: return 2;
                case TTrendType.Cubic: return 3;
                default: return 1;
            }
        }

        /// <summary>
        /// Coefficients c0..cn of the polynomial of the given degree closest to the points in the
        /// least-squares sense (the degree drops while there are too few distinct X values); null
        /// without points.
        /// </summary>
        public static double[] Fit(IList<double> X, IList<double> Y, int Degree)
        {
            if (X.Count != Y.Count) throw new ArgumentException("X and Y differ in length.");
            if (X.Count == 0) return null;
            int distinct = new HashSet<double>(X).Count;
            int n = Math.Max(0, Math.Min(Degree, distinct - 1)) + 1;
            double[,] a = new double[n, n + 1];
            for (int k = 0; k < X.Count; k++)
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++) a[i, j] += Math.Pow(X[k], i + j);
                    a[i, n] += Y[k] * Math.Pow(X[k], i);
                }
            return Solve(a, n);
        }

        /// <summary>Gaussian elimination with partial pivoting of an n x (n+1) augmented matrix.</summary>
        private static double[] Solve(double[,] a, int n)
        {
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                for (int c = 0; c <= n; c++)
                {
                    double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t;
                }
                if (a[col, col] == 0) throw new InvalidOperationException("The points do not determine a trend.");
                for (int r = 0; r < n; r++)
                {
                    if (r == col) continue;
                    double f = a[r, col] / a[col, col];
                    for (int c = col; c <= n; c++) a[r, c] -= f * a[col, c];
                }
            }
            double[] result = new double[n];
            for (int i = 0; i < n; i++) result[i] = a[i, n] / a[i, i];
            return result;
        }

        public static double Evaluate(double[] Coefficients, double X)
        {
            double r = 0;
            for (int i = Coefficients.Length - 1; i >= 0; i--) r = r * X + Coefficients[i];
            return r;
        }
    }
}
