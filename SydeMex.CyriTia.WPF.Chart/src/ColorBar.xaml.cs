/*
 * Paints a horizontal color-scale bar from caller-supplied gradient stops and lets other code
 * sample colors from it. Init stores the stops and Invalidate rebuilds root's background brush. In
 * stepped mode Invalidate also fills LegendData with one color range per band, so the brush and
 * the legend describe the same bands. Setting Stepped or StepsCount rebuilds at once, so Init must
 * supply stops before either is set, because Invalidate reads fColors.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydeMex.CyriTia.WPF.Chart
{
    public partial class ColorBar : UserControl
    {
        public ColorBar()
        {
            InitializeComponent();
        }

        GradientStopCollection fColors;

        public void Init(GradientStopCollection colors)
        {
            fColors = colors;
            Invalidate();
        }

        int fStepsCount = 5;
        bool fStepped;

        public bool Stepped
        {
            get
            {
                return fStepped;
            }
            set
            {
                fStepped = value;
                Invalidate();
            }
        }

        public int StepsCount
        {
            get
            {
                return fStepsCount;
            }
            set
            {
                // Values outside 2..15 are ignored without error, which is the same range
                // NumericUpDown allows.
                if ((value < 2) || (value > 15))
                    return;
                fStepsCount = value;
                Invalidate();
            }
        }

        internal Legend[] LegendData;

        internal Color GetColor(double d)
        {
            // Samples whatever brush Invalidate last put on root, so in stepped mode it returns
            // band colors rather than the smooth gradient.
            return ((LinearGradientBrush)root.Background).GetColor(d);
        }

        public void Invalidate()
        {
            if (Stepped)
            {
                LegendData = new Legend[StepsCount];
                var lb2 = CreateDefaultBrush(false);
                var lb = CreateDefaultBrush(true);
                var c1 = fColors[0].Color;
                var f1 = 0.0;
                // With StepsCount 5, band boundaries fall at 0.2, 0.4, 0.6 and 0.8. The band
                // colors are the first stop's color, then lb2 sampled at 0.25, 0.5, 0.75 and 1.0.
                // Each boundary gets two stops 0.01 apart, the old color just before it and the
                // new color just after, which gives a near-hard edge.
                for (var i = 1; i < StepsCount; i++)
                {
                    var f2 = i / System.Convert.ToDouble(StepsCount);
                    var c2 = lb2.GetColor(i / System.Convert.ToDouble(StepsCount - 1));
                    LegendData[i - 1].Init(c1, f1, f2);
                    f1 = f2;

                    var gs = new GradientStop();
                    gs.Color = c1;
                    gs.Offset = f2 - 0.005;
                    lb.GradientStops.Add(gs);

                    gs = new GradientStop();
                    gs.Color = c2;
                    gs.Offset = f2 + 0.005;
                    lb.GradientStops.Add(gs);

                    c1 = c2;
                }
                root.Background = lb;
                // The loop closes only bands 0 to StepsCount-2; the last band runs from the final
                // boundary to 1.
                LegendData[StepsCount - 1].Init(c1, f1, 1.0);
            }
            else
                root.Background = CreateDefaultBrush(false);
        }

        private LinearGradientBrush CreateDefaultBrush(bool boundsOnly)
        {
            var grd = new LinearGradientBrush();
            grd.ColorInterpolationMode = ColorInterpolationMode.ScRgbLinearInterpolation;
            grd.StartPoint = new Point(0.0, 0.5);
            grd.EndPoint = new Point(1.0, 0.5);
            // boundsOnly keeps only the stops at offsets 0 and 1, so the stepped brush adds band
            // edges between the end colors. Each brush gets clones rather than the caller's stop
            // objects.
            foreach (var gs in fColors)
                if (!boundsOnly || gs.Offset == 0 || gs.Offset == 1)
                    grd.GradientStops.Add(gs.Clone());
            return grd;
        }

        internal struct Legend
        {
            public Color Color;
            public double From;
            public double To;

            internal void Init(Color c, double from, double to)
            {
                Color = c;
                From = from;
                To = to;
            }
        }
    }
}
