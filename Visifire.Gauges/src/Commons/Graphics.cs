using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Visifire.Commons
{
    /// <summary>
    /// Drawing helpers shared by the gauge elements: value to pixel mapping, brush comparison and lighting brushes.
    /// </summary>
    internal static class Graphics
    {
        internal static readonly Brush BLACK_BRUSH = Freeze(new SolidColorBrush(Colors.Black));

        internal static readonly Brush TRANSPARENT_BRUSH = Freeze(new SolidColorBrush(Colors.Transparent));

        /// <summary>
        /// Maps value linearly from minValue..maxValue onto startPosition..endPosition; the ends may be in either order.
        /// An empty value range maps everything to startPosition.
        /// </summary>
        internal static double ValueToPixelPosition(double startPosition, double endPosition, double minValue, double maxValue, double value)
        {
            if (maxValue == minValue)
                return startPosition;

            return startPosition + (value - minValue) / (maxValue - minValue) * (endPosition - startPosition);
        }

        internal static double GetAngleInDegree(double radianAngle)
        {
            return radianAngle * 180 / Math.PI;
        }

        internal static double DistanceBetweenTwoPoints(Point point1, Point point2)
        {
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }

        /// <summary>
        /// Solid brushes are equal by colour, gradients by type and stops; other brushes only when they are the same object.
        /// </summary>
        internal static bool AreBrushesEqual(Brush first, Brush second)
        {
            if (first == null || second == null)
                return first == second;

            if (first is SolidColorBrush && second is SolidColorBrush)
                return ((SolidColorBrush)first).Color == ((SolidColorBrush)second).Color;

            if (first is GradientBrush && second is GradientBrush && first.GetType() == second.GetType())
            {
                GradientStopCollection stops1 = ((GradientBrush)first).GradientStops;
                GradientStopCollection stops2 = ((GradientBrush)second).GradientStops;

                return stops1.Count == stops2.Count
                    && stops1.Zip(stops2, (s1, s2) => s1.Color == s2.Color && s1.Offset == s2.Offset).All(equal => equal);
            }

            return ReferenceEquals(first, second);
        }

        /// <summary>
        /// Perceived brightness from 0 (black) to 1 (white); a gradient counts as the mean of its stops. Other brushes count as mid grey.
        /// </summary>
        internal static double GetBrushIntensity(Brush brush)
        {
            if (brush is SolidColorBrush)
                return GetColorIntensity(((SolidColorBrush)brush).Color);

            GradientBrush gradient = brush as GradientBrush;
            if (gradient != null && gradient.GradientStops.Count > 0)
                return gradient.GradientStops.Average(stop => GetColorIntensity(stop.Color));

            return 0.5;
        }

        /// <summary>
        /// Dark text on light backgrounds and light text on dark ones.
        /// </summary>
        internal static Brush GetDefaultFontColor(double intensity)
        {
            return intensity < 0.5 ? Freeze(new SolidColorBrush(Colors.White)) : BLACK_BRUSH;
        }

        /// <summary>
        /// Turns a solid brush into a lit gradient: the colour is scaled by intensities[0] at the start and intensities[1] at the end.
        /// "Radial" lights from the given point outward, anything else runs linearly from the point to the opposite corner.
        /// Brushes other than solid ones are returned as they are.
        /// </summary>
        internal static Brush GetLightingEnabledBrush(Brush brush, string type, double[] intensities, Point start)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid == null)
                return brush;

            GradientBrush gradient;
            if (type == "Radial")
                gradient = new RadialGradientBrush { GradientOrigin = start };
            else
                gradient = new LinearGradientBrush { StartPoint = start, EndPoint = new Point(1 - start.X, 1 - start.Y) };

            gradient.GradientStops.Add(new GradientStop(ScaleColor(solid.Color, intensities[0]), 0));
            gradient.GradientStops.Add(new GradientStop(ScaleColor(solid.Color, intensities[1]), 1));
            return gradient;
        }

        /// <summary>
        /// A half transparent grey gradient laid over a shape side for bevels: one grey level (0 black .. 1 white) per offset.
        /// </summary>
        internal static Brush GetLightingSideBrush(string type, Point start, Point end, double[] offsets, double[] greyLevels)
        {
            GradientBrush gradient;
            if (type == "Radial")
                gradient = new RadialGradientBrush { GradientOrigin = start, Center = end };
            else
                gradient = new LinearGradientBrush { StartPoint = start, EndPoint = end };

            for (int i = 0; i < offsets.Length; i++)
            {
                byte level = (byte)(Math.Max(0, Math.Min(1, greyLevels[i])) * 255);
                gradient.GradientStops.Add(new GradientStop(Color.FromArgb(0x80, level, level, level), offsets[i]));
            }

            return gradient;
        }

        private static double GetColorIntensity(Color color)
        {
            return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
        }

        private static Color ScaleColor(Color color, double factor)
        {
            Func<byte, byte> scale = c => (byte)Math.Max(0, Math.Min(255, c * factor));
            return Color.FromArgb(color.A, scale(color.R), scale(color.G), scale(color.B));
        }

        private static Brush Freeze(Brush brush)
        {
            brush.Freeze();
            return brush;
        }
    }
}
