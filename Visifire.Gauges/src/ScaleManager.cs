using System;

namespace Visifire.Gauges
{
    /// <summary>
    /// Works out the bounds and the interval of a scale. A major (main) logarithmic scale works in exponents: minimum,
    /// maximum and interval come out as powers of the base. A minor (sub) scale always works in plain values.
    /// Bounds set through ScaleMinimumValue/ScaleMaximumValue are kept; bounds only given to the constructor are
    /// rounded outward to the interval. Plain maths only, no WPF types.
    /// </summary>
    internal class ScaleManager
    {
        public ScaleManager(double minimum, double maximum, ScaleRepresentations representation, bool logarithmic, double logarithmBase, bool isMajor)
        {
            _minimum = minimum;
            _maximum = maximum;
            _representation = representation;
            _logarithmic = logarithmic;
            _logarithmBase = logarithmBase;
            _isMajor = isMajor;
            Interval = double.NaN;
        }

        /// <summary>
        /// A set interval above zero is kept by Calculate; anything else is worked out.
        /// </summary>
        public double Interval { get; set; }

        public double ScaleMinimumValue
        {
            get { return _minimum; }
            set { _minimum = value; _isMinimumFixed = true; }
        }

        public double ScaleMaximumValue
        {
            get { return _maximum; }
            set { _maximum = value; _isMaximumFixed = true; }
        }

        public void Calculate()
        {
            bool inExponents = _logarithmic && _isMajor;
            double minimum = inExponents ? ToExponent(_minimum) : _minimum;
            double maximum = inExponents ? ToExponent(_maximum) : _maximum;
            double interval = Interval;

            if (double.IsNaN(interval) || double.IsInfinity(interval) || interval <= 0)
            {
                double range = Math.Abs(maximum - minimum);

                if (range == 0 || double.IsNaN(range) || double.IsInfinity(range))
                    interval = 1;
                else if (inExponents)
                    interval = Math.Max(1, Math.Round(GetNiceNumber(range / MaxIntervals)));
                else if (_logarithmic)
                    interval = GetNiceNumber(range / Math.Max(_logarithmBase - 1, 1));   // one step per multiple of the base's first power
                else
                    interval = GetNiceNumber(range / (_isMajor ? MaxIntervals : MinorIntervals));
            }

            if (!_isMinimumFixed)
                minimum = Math.Floor(minimum / interval) * interval;

            if (!_isMaximumFixed)
                maximum = Math.Ceiling(maximum / interval) * interval;

            _minimum = minimum;
            _maximum = maximum;
            Interval = interval;
        }

        /// <summary>
        /// An arc is longer than a bar in the same box, so a circular scale takes a few more intervals.
        /// </summary>
        private int MaxIntervals
        {
            get { return _representation == ScaleRepresentations.Circular ? 12 : 10; }
        }

        private const int MinorIntervals = 5;

        private double ToExponent(double value)
        {
            double exponent = value > 0 ? Math.Log(value, _logarithmBase) : 0;
            double whole = Math.Round(exponent);

            // Math.Log(1000, 10) is 2.9999999999999996; a near whole exponent is that power of the base.
            return Math.Abs(exponent - whole) < 1e-9 ? whole : exponent;
        }

        /// <summary>
        /// The smallest of 1, 2, 2.5, 5 and 10 times a power of ten that is not below value, e.g. 7.3 gives 10 and 0.12 gives 0.2.
        /// </summary>
        private static double GetNiceNumber(double value)
        {
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(value)));
            double fraction = Math.Round(value / magnitude, 9);
            decimal nice = fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 2.5 ? 2.5m : fraction <= 5 ? 5 : 10;

            // Decimal keeps e.g. 2 x 0.1 at exactly 0.2.
            return (double)(nice * (decimal)magnitude);
        }

        private double _minimum;
        private double _maximum;
        private bool _isMinimumFixed;
        private bool _isMaximumFixed;
        private readonly ScaleRepresentations _representation;
        private readonly bool _logarithmic;
        private readonly double _logarithmBase;
        private readonly bool _isMajor;
    }
}
