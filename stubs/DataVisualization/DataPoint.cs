// Stand-in for the charting library's data points used by SydeMex.CyriTia.WPF.Chart: controls that hold
// the values bound from their item and draw a plain filled shape.
using System.Windows.Media;

namespace System.Windows.Controls.DataVisualization.Charting
{
    public class DataPoint : Control, IDataPoint
    {
        public static readonly DependencyProperty IndependentValueProperty =
            DependencyProperty.Register("IndependentValue", typeof(object), typeof(DataPoint));
        public static readonly DependencyProperty DependentValueProperty =
            DependencyProperty.Register("DependentValue", typeof(object), typeof(DataPoint));
        public static readonly DependencyProperty HandlerValueProperty =
            DependencyProperty.Register("HandlerValue", typeof(object), typeof(DataPoint));
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DataPoint),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public DataPoint()
        {
            Size = new Size(8.0, 8.0);
        }

        public object IndependentValue
        {
            get { return GetValue(IndependentValueProperty); }
            set { SetValue(IndependentValueProperty, value); }
        }

        public object DependentValue
        {
            get { return GetValue(DependentValueProperty); }
            set { SetValue(DependentValueProperty, value); }
        }

        /// <summary>The caller's object behind the point, bound through HandlerValueBinding.</summary>
        public object HandlerValue
        {
            get { return GetValue(HandlerValueProperty); }
            set { SetValue(HandlerValueProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
            set
            {
                // A point of no size (0 x 0 where the caller has no size for it) keeps the default size.
                if (value.Width <= 0 || value.Height <= 0)
                    value = new Size(8.0, 8.0);
                Width = value.Width;
                Height = value.Height;
            }
        }

        Color IDataPoint.Background
        {
            get
            {
                SolidColorBrush b = Background as SolidColorBrush;
                return b == null ? Colors.Transparent : b.Color;
            }
            set { Background = new SolidColorBrush(value); }
        }

        protected virtual Geometry GetShape(Size size)
        {
            return new RectangleGeometry(new Rect(size));
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == BackgroundProperty || e.Property == BorderBrushProperty || e.Property == BorderThicknessProperty)
                InvalidateVisual();
        }

        /// <summary>
        /// Points draw themselves here, with a red two-pixel outline while selected; the toolkit's
        /// data points take their look from control templates instead.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            Brush border = IsSelected ? Brushes.Red : BorderBrush;
            Pen pen = border == null ? null : new Pen(border, IsSelected ? 2.0 : BorderThickness.Left);
            dc.DrawGeometry(Background, pen, GetShape(RenderSize));
        }
    }

    public class ScatterDataPoint : DataPoint
    {
        private static readonly string[] fPaths =
        {
            "M0,5 A5,5 0 1 1 10,5 A5,5 0 1 1 0,5 Z",
            "M0,0 L10,0 10,10 0,10 Z",
            "M5,0 L10,5 5,10 0,5 Z",
            "M5,0 L10,10 0,10 Z",
            "M0,0 L10,0 5,10 Z",
            "M0,5 L10,0 10,10 Z",
            "M0,0 L10,5 0,10 Z",
            "M0,2 L2,0 5,3 8,0 10,2 7,5 10,8 8,10 5,7 2,10 0,8 3,5 Z",
            "M3.5,0 L6.5,0 6.5,3.5 10,3.5 10,6.5 6.5,6.5 6.5,10 3.5,10 3.5,6.5 0,6.5 0,3.5 3.5,3.5 Z",
            "M5,0 L6.2,3.8 10,3.8 6.9,6.1 8.1,10 5,7.6 1.9,10 3.1,6.1 0,3.8 3.8,3.8 Z",
            "M2.5,0 L7.5,0 10,5 7.5,10 2.5,10 0,5 Z"
        };

        private TMarkerType fMarkerType;

        public TMarkerType MarkerType
        {
            get { return fMarkerType; }
            set
            {
                fMarkerType = value;
                InvalidateVisual();
            }
        }

        /// <summary>The outline of a marker type in a 10 by 10 box.</summary>
        public static Geometry GetGeometry(TMarkerType AMarkerType)
        {
            int i = (int)AMarkerType;
            return Geometry.Parse(fPaths[i >= 0 && i < fPaths.Length ? i : 0]);
        }

        protected override Geometry GetShape(Size size)
        {
            Geometry g = GetGeometry(MarkerType).Clone();
            g.Transform = new ScaleTransform(size.Width / 10.0, size.Height / 10.0);
            return g;
        }
    }
}
