/*
 * A gradient stop drawn as a marker: it takes its color and position from a TPair, keeps its
 * position clamped to 0..1 and raises OnPositionChange when a set changes it. DrawMarker paints a
 * square body and a triangular head from the marker's Rect, both filled with the marker color
 * through DrawData, and adds a black outline path when the marker is active.
 */
using System;
using System.Windows;
using System.Drawing.Drawing2D;
using System.Windows.Media;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
    internal class TMarker : TPair
    {
        public static System.Drawing.Size Size = new System.Drawing.Size(8, 16);

        private int _NumInQueue;
        public int NumInQueue
        {
            get { return _NumInQueue; }
            set { _NumInQueue = value; }
        }

        private TSettings _SquareSettings;

        private TSettings _TriangleSettings;

        public System.Drawing.Rectangle SquareRect
        {
            get
            {
                System.Drawing.Rectangle i = DrawData.Rect;
                // The lower 70% is the square: with a height of 16, (int)(0.3 * 16) = 4, so the
                // top 4 rows go to the triangle and the remaining 12 to the square.
                return System.Drawing.Rectangle.FromLTRB(i.Left, i.Top + (int)(0.3 * i.Height), i.Right, i.Bottom);
            }
        }

        public System.Drawing.Rectangle TriangleRect
        {
            get
            {
                System.Drawing.Rectangle i = DrawData.Rect;
                return System.Drawing.Rectangle.FromLTRB(i.Left, i.Top, i.Right, i.Top + (int)(0.3 * i.Height));
            }
        }

        private TDrawData _drawdata;
        internal TDrawData DrawData
        {
            get
            {
                // Created on first use; each read resets Background and BorderColor to the
                // marker's Color at full opacity, so a color change shows on the next draw.
                if (_drawdata == null)
                    _drawdata = new TDrawData(new TSettings());

                _drawdata.Background = System.Drawing.Color.FromArgb(255, Color);
                _drawdata.BorderColor = System.Drawing.Color.FromArgb(255, Color);
                return _drawdata;
            }
            set { _drawdata = value; }
        }

        public override float Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                float previous = Position;

                // A marker at 0 or 1 that is the only one at that end in the editor stays there
                // whatever value is set, and no event fires.
                if (Position == 0 && _GradEditor != null && _GradEditor.GetCountMarkerWithPos(0) == 1)
                {
                    base.Position = 0.0f;
                    return;
                }
                else if (Position == 1 && _GradEditor != null && _GradEditor.GetCountMarkerWithPos(1) == 1)
                {
                    base.Position = 1.0f;
                    return;
                }

                double v = value;
                // Any other value is bounded to 0..1 by TCommon.RestrictDouble before it is
                // stored.
                TCommon.RestrictDouble(ref v, 0, 1.0);
                base.Position = (float)v;

                // The event fires only when the stored value changes, so setting the same value
                // again raises nothing.
                if (previous != Position && OnPositionChange != null)
                    OnPositionChange(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnPositionChange;

        private TGradientEditor _GradEditor;

        public TMarker(TGradientEditor AGradEditor, TPair APair)
            : base(APair.Color, APair.Position)
        {
            _GradEditor = AGradEditor;
            // Assigning through the setter after base() applies the end-pin and range rules with
            // the editor already set.
            Position = APair.Position;
        }

        public void DrawMarker(System.Drawing.Graphics g, bool Active)
        {
            // Rect is put back after each DrawBackground call so that both parts and the outline
            // use the marker's own rectangle.
            System.Drawing.Rectangle old = DrawData.Rect;
            TDrawRouting.DrawBackground(g, DrawData, SquareRect);
            DrawData.Rect = old;
            TDrawRouting.DrawBackground(g, DrawData, TriangleRect, TMarkerType.UpTriangle);
            DrawData.Rect = old;
            if (!Active)
                return;
            g.FillPath(System.Drawing.Brushes.Black, DrawData.GraphicsPath);
            g.DrawPath(System.Drawing.Pens.Black, DrawData.GraphicsPath);
        }
    }
}
