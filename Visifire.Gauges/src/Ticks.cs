/*
 * Shared base for the tick sets of a gauge scale: it holds the border brush, border thickness and
 * shape kind common to all ticks, builds one tick shape per call and keeps the ShapeElements list
 * that a subclass fills while drawing. Bind ties each shape's fill, stroke and stroke thickness to
 * this object, and the border change callbacks also push new values straight into every shape in
 * ShapeElements. Changing Shape calls the virtual UpdateTicksShape so the subclass can rebuild.
 * The two static helpers turn fractional tick sizes into pixels from the scale's size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using Visifire.Commons.Converters;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// Base class for the ticks of a scale
    /// </summary>
    public abstract class Ticks : VisifireElement
    {
        #region Public properties

        public Brush BorderBrush
        {
            get
            {
                return (Brush)GetValue(BorderBrushProperty);
            }
            set
            {
                SetValue(BorderBrushProperty, value);
            }
        }

        public Thickness BorderThickness
        {
            get
            {
                return (Thickness)GetValue(BorderThicknessProperty);
            }
            set
            {
                SetValue(BorderThicknessProperty, value);
                // This extra update only runs through the CLR setter; values set by SetValue,
                // styles or bindings reach the shapes through the change callback instead.
                UpdateVisual(value);
            }
        }

        public Shapes Shape
        {
            get
            {
                return (Shapes)GetValue(ShapeProperty);
            }
            set
            {
                SetValue(ShapeProperty, value);
            }
        }

        #endregion Public properties

        #region Internal properties

        /// <summary>
        /// Shapes drawn for the current ticks; the subclass creates and clears it, and the handlers
        /// below skip it when it is null.
        /// </summary>
        internal List<Shape> ShapeElements { get; set; }

        #endregion Internal properties

        #region Constructors

        protected Ticks()
        {
        }

        #endregion Constructors

        #region Public fields

        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register(
            "BorderBrush",
            typeof(Brush),
            typeof(Ticks),
            new PropertyMetadata(OnBorderBrushPropertyChanged)
        );

        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register(
            "BorderThickness",
            typeof(Thickness),
            typeof(Ticks),
            new PropertyMetadata(OnBorderThicknessPropertyChanged)
        );

        public static readonly DependencyProperty ShapeProperty = DependencyProperty.Register(
            "Shape",
            typeof(Shapes),
            typeof(Ticks),
            new PropertyMetadata(OnShapePropertyChanged)
        );

        #endregion Public fields

        #region Internal methods

        /// <summary>
        /// Turns a tick length given as a fraction into pixels. Circular scales use half the
        /// OuterRadius as the unit; linear scales use a quarter of the width when horizontal and a
        /// quarter of the height otherwise. E.g. a horizontal scale 200 px wide gives a factor of
        /// 50, so 0.1 becomes 5 px.
        /// </summary>
        internal static double GetTickLengthInPixel(double tickLength, Scale scale)
        {
            double factor = 0;

            if (scale.Gauge.Type == GaugeTypes.Circular)
            {
                factor = (scale as CircularScale).OuterRadius / 2;
            }
            else
            {
                LinearScale linearScale = scale as LinearScale;
                double half;

                if (linearScale.Orientation == System.Windows.Controls.Orientation.Horizontal)
                {
                    half = linearScale.ActualWidth / 2;
                    factor = half / 2;
                }
                else
                {
                    half = linearScale.ActualHeight / 2;
                    factor = half / 2;
                }
            }

            return tickLength * factor;
        }

        /// <summary>
        /// Same idea for thickness, but linear scales use the other side (height when horizontal)
        /// and the result is halved; e.g. a horizontal scale 40 px high gives a factor of 10, so
        /// 0.05 becomes 0.25 px.
        /// </summary>
        internal static double GetTickWidth(double tickWidth, Scale scale)
        {
            double factor = 0;

            if (scale.Gauge.Type == GaugeTypes.Circular)
            {
                factor = (scale as CircularScale).OuterRadius / 2;
            }
            else
            {
                LinearScale linearScale = scale as LinearScale;
                double half;

                if (linearScale.Orientation == System.Windows.Controls.Orientation.Horizontal)
                {
                    half = linearScale.ActualHeight / 2;
                    factor = half / 2;
                }
                else
                {
                    half = linearScale.ActualWidth / 2;
                    factor = half / 2;
                }
            }

            return tickWidth * factor / 2;
        }

        /// <summary>
        /// Hook run when Shape changes; it does nothing here, and subclasses override it to redraw.
        /// </summary>
        internal virtual void UpdateTicksShape()
        {
        }

        #endregion Internal methods

        #region Protected methods

        /// <summary>
        /// Creates the shape of a tick
        /// </summary>
        protected Shape GetShape()
        {
            // Stays null for a Shapes value that has no case below. XamlReader.Parse would then get
            // null.
            string xaml = null;

            // Each call returns a new shape, so every tick owns its own element.
            switch (Shape)
            {
                // The circle is built in code as a 6×6 ellipse with a transparent stroke.
                case Shapes.Circle:
                    Ellipse ellipse = new Ellipse();
                    ellipse.Height = 6;
                    ellipse.Width = 6;
                    ellipse.Stroke = new SolidColorBrush(Colors.Transparent);
                    return ellipse;

                // The remaining shapes are parsed from fixed XAML; Bind later replaces their fill
                // and stroke, and Stretch Fill lets the caller resize them.
                case Shapes.Cross:
                    xaml = "<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Height=\"6\" Width=\"6\" Fill=\"#FFFFFFFF\" Stretch=\"Fill\" Stroke=\"#FF000000\" Data=\"M126.66666,111 L156.33333,84.333336 M156.00032,111 L126.33299,84.667\" StrokeThickness=\"0.5\" />";
                    break;

                case Shapes.Diamond:
                    xaml = "<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Height=\"11\" Width=\"8\" Fill=\"#FFFFFFFF\" Stretch=\"Fill\" Stroke=\"#FF000000\" Data=\"M97.374908,52.791668 L94.541656,57.041668 L97.386475,61.010586 L100.59509,57.010422 z\" StrokeThickness=\"0.8\"/>";
                    break;

                case Shapes.Triangle:
                    xaml = "<Path xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Height=\"8\" Margin=\"0,0,0,0\" Width=\"8\" Fill=\"#FFFFFFFF\" Stretch=\"Fill\" Stroke=\"#FF000000\" StrokeThickness=\"0.8\" Data=\"M158.89264,40.166725 L158.89264,46.921658 L168.00789,43.5 z\"/>";
                    break;

                // A line tick is a plain rectangle whose size comes wholly from the caller.
                case Shapes.Line:
                    xaml = "<Rectangle xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Stretch=\"Fill\" />";
                    break;
            }

            // as yields null when the parsed element is not a Shape.
            return XamlReader.Parse(xaml) as Shape;
        }

        /// <summary>
        /// Binds fill, stroke and stroke thickness of the shape to the tick's properties
        /// </summary>
        protected void Bind(Shape element)
        {
            // TwoWay bindings tie the shape's Fill to this object's Background, so changing the
            // background recolors every existing tick.
            Binding binding = new Binding("Background");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            element.SetBinding(System.Windows.Shapes.Shape.FillProperty, binding);

            binding = new Binding("BorderBrush");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            element.SetBinding(System.Windows.Shapes.Shape.StrokeProperty, binding);

            binding = new Binding("BorderThickness");
            binding.Source = this;
            // The converter adapts the Thickness source to the double StrokeThickness target.
            BorderThicknessConverter converter = new BorderThicknessConverter();
            converter.Convert(BorderThickness, null, null, CultureInfo.InvariantCulture);
            binding.Converter = converter;
            binding.Mode = BindingMode.TwoWay;
            element.SetBinding(System.Windows.Shapes.Shape.StrokeThicknessProperty, binding);
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// d is a Ticks because the property is registered on this type; the subclass decides how
        /// to rebuild.
        /// </summary>
        private static void OnShapePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;
            ticks.UpdateTicksShape();
        }

        /// <summary>
        /// Pushes the new brush directly into each existing shape, skipping null entries.
        /// </summary>
        private static void OnBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;
            if (ticks.ShapeElements != null)
            {
                foreach (Shape shape in ticks.ShapeElements)
                {
                    if (shape != null)
                        shape.Stroke = (Brush)e.NewValue;
                }
            }
        }

        /// <summary>
        /// Only the Left side of the Thickness becomes the stroke thickness; e.g.
        /// Thickness(2,1,1,1) gives 2.
        /// </summary>
        private static void OnBorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Ticks ticks = d as Ticks;
            if (ticks.ShapeElements != null)
            {
                foreach (Shape shape in ticks.ShapeElements)
                {
                    if (shape != null)
                        shape.StrokeThickness = ((Thickness)e.NewValue).Left;
                }
            }
        }

        /// <summary>
        /// Sets each non-null shape's stroke thickness from the current BorderThickness.Left.
        /// </summary>
        private void UpdateVisual(object newValue)
        {
            if (ShapeElements != null)
            {
                foreach (Shape shape in ShapeElements)
                {
                    if (shape != null)
                        shape.StrokeThickness = BorderThickness.Left;
                }
            }
        }

        #endregion Private methods
    }
}
