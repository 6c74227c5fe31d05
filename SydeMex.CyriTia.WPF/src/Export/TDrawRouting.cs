/*
 * Draws export graphics onto a System.Drawing Graphics: sort arrows, backgrounds, marker outlines,
 * shadows, inner light bands, 3D edge lines, and text with an optional image at horizontal,
 * vertical or angled orientation. DrawBackground is the entry point for backgrounds and hands off
 * to DrawBackGroundRect, DrawBackGroundPath or DrawBackGroundShape by marker type and corner
 * flags. The first two of these fill the body through DrawFillRegion, then layer shadow, light,
 * border and 3D lines on top. Each background routine stores the drawn shape in
 * IDrawData.GraphicsPath. The static path gp is reset and reused by DrawSortedSymbol and
 * GetRoundedGraphicsPath, so these calls must not run from several threads at once.
 */
using System;
using SD=System.Drawing;
using SD2=System.Drawing.Drawing2D;
using SydeMex.CyriTia.WPF.Common;
using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;
using SI=System.Drawing.Imaging;


namespace SydeMex.CyriTia.WPF.Export {
    /// <summary>
    /// Every member is static, and the only state shared between calls is the path field gp.
    /// </summary>
    internal static class TDrawRouting {
        /// <summary>
        /// Scratch path shared by calls. GetRoundedGraphicsPath returns this object itself, so its
        /// contents last only until the next Reset. DrawBackGroundShape can also replace it with
        /// another path object. Anything that must outlive the next call has to be cloned first, as
        /// GetRoundedGraphicsPathNew does.
        /// </summary>
        static System.Drawing.Drawing2D.GraphicsPath gp ;

        /// <summary>
        /// Runs once before the class is first used, so gp already exists when DrawSortedSymbol or
        /// GetRoundedGraphicsPath first resets it.
        /// </summary>
        static TDrawRouting() {
            gp = new SD2.GraphicsPath();
        }


        /// <summary>
        /// Maps the value sort direction onto TSortingDirection and draws with no IDrawData. Any
        /// value other than the two handled cases draws nothing, because the switch has no default
        /// branch.
        /// </summary>
        public static void DrawSortedSymbol(SD.Graphics g, Pen APen, SD.Rectangle ARect, TValueSortingDirection Asort) {
            switch ( Asort ) {
            case TValueSortingDirection.sdAscending:
                DrawSortedSymbol(g, APen, ARect, TSortingDirection.sdAscending, (IDrawData)null);
                break;
            case TValueSortingDirection.sdDescending:
                DrawSortedSymbol(g, APen, ARect, TSortingDirection.sdDescending, (IDrawData)null);
                break;
            }
        }

        /// <summary>
        /// Only the pen's colour is used, as a cached solid brush. Ascending fills an upward
        /// triangle: base on the bottom edge, apex at the top centre. For example, rect (0,0,10,8)
        /// gives points (0,8), (5,0), (10,8). Descending mirrors this with the apex at the bottom.
        /// </summary>
        public static void DrawSortedSymbol(SD.Graphics g, Pen APen, SD.Rectangle ARect, TSortingDirection Asort, IDrawData ADraw) {
            // Clears whatever figures the previous user of the shared path left in it, before new
            // points are added.
            gp.Reset();
            switch ( Asort ) {
            case TSortingDirection.sdAscending:
                gp.AddLines(new SD.Point[] { new Point(ARect.Left, ARect.Bottom), new Point(Convert.ToInt32((ARect.Right + ARect.Left) / 2), ARect.Top), new Point(ARect.Right, ARect.Bottom) });
                g.FillPath(DrawCaches.GetBrush(APen.Color), gp);
                break;
            case TSortingDirection.sdNone:
                // ARect is a value copy, so shrinking it here leaves the caller's rectangle
                // unchanged. For example, a 10x8 rect at (0,0) becomes a 6x4 square mark at (2,2).
                ARect.Inflate(- 2, -2);
                g.FillRectangle(DrawCaches.GetBrush(APen.Color), ARect);
                break;
            case TSortingDirection.sdDescending:
                gp.AddLines(new SD.Point[] { new Point(ARect.Left, ARect.Top), new Point(Convert.ToInt32((ARect.Right + ARect.Left) / 2), ARect.Bottom), new Point(ARect.Right, ARect.Top) });
                g.FillPath(DrawCaches.GetBrush(APen.Color), gp);
                break;
            }
        }

        /// <summary>
        /// Each colour array holds one colour per line, with index i drawn i pixels in from that
        /// edge. Transparent entries leave a gap, and a null side array draws nothing on that side.
        /// When All is set, the four side arrays are ignored.
        /// </summary>
        private static void DrawLines3D(SD.Graphics g, SD.Rectangle ARect, TLines3D ALines3D) {
            if (ALines3D == null)
                return;
            Rectangle rect = ARect;
            // Keeps every line one pixel inside ARect. For example, rect (0,0,10,10) becomes
            // (1,1,8,8), so Left[i] is drawn at x = 1 + i from y = 1 + i to 9 - i.
            rect.Inflate(- 1, -1);
            if (ALines3D.All == null) {
                if (ALines3D.Left != null) {
                    // Runs from the innermost index down to 0, so the outer lines are drawn last
                    // and lie over the inner ones where the sides meet at the corners.
                    for ( int i = ALines3D.Left.Length - 1; i >= 0; i += -1 ) {
                        if ( ALines3D.Left[i] != Color.Transparent ) {
                            g.DrawLine(DrawCaches.GetPen(ALines3D.Left[i]), rect.Left + i, rect.Top + i, rect.Left + i, rect.Bottom - i);
                        }
                    }
                }
                if (ALines3D.Top != null) {
                    for ( int i = ALines3D.Top.Length - 1; i >= 0; i += -1 ) {
                        if ( ALines3D.Top[i] != Color.Transparent ) {
                            g.DrawLine(DrawCaches.GetPen(ALines3D.Top[i]), rect.Left + i, rect.Top + i, rect.Right - i, rect.Top + i);
                        }
                    }
                }
                if (ALines3D.Right != null) {
                    for ( int i = ALines3D.Right.Length - 1; i >= 0; i += -1 ) {
                        if ( ALines3D.Right[i] != Color.Transparent ) {
                            g.DrawLine(DrawCaches.GetPen(ALines3D.Right[i]), rect.Right - i, rect.Top + i, rect.Right - i, rect.Bottom - i);
                        }
                    }
                }
                if (ALines3D.Bottom != null) {
                    for ( int i = ALines3D.Bottom.Length - 1; i >= 0; i += -1 ) {
                        if ( ALines3D.Bottom[i] != Color.Transparent ) {
                            g.DrawLine(DrawCaches.GetPen(ALines3D.Bottom[i]), rect.Left + i, rect.Bottom - i, rect.Right - i, rect.Bottom - i);
                        }
                    }
                }
            } else {
                // Here the last colour is drawn on the outermost rectangle, and each drawn colour
                // shrinks the next one by a pixel. A transparent entry does not shrink, so the
                // following colour takes its place.
                for ( int i = ALines3D.All.Length - 1; i >= 0; i += -1 ) {
                    if ( ALines3D.All[i] != Color.Transparent ) {
                        g.DrawRectangle(DrawCaches.GetPen(ALines3D.All[i]), rect);
                        rect.Inflate(-1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Restricts the 3D lines to AReg, so they follow a rounded or shaped outline, then puts
        /// back the clip that was active before.
        /// </summary>
        private static void DrawLines3D(SD.Graphics g, SD.Rectangle ARect, Region AReg, TLines3D ALines3D) {
            Region region = g.Clip;
            g.Clip = AReg;
            DrawLines3D(g, ARect, ALines3D);
            g.Clip = region;
        }

        /// <summary>
        /// Traces the outline clockwise from the top-left: corner arc, top edge, right edge, bottom
        /// edge, left edge. A corner is rounded only when its flag is set in CornersRound;
        /// otherwise its edges meet at the sharp corner point. All segments go into one open
        /// figure, which FillPath and Region treat as closed. The result is the shared gp, not a
        /// new path.
        /// </summary>
        public static SD2.GraphicsPath GetRoundedGraphicsPath(SD.Rectangle ARect, TRadiuses ARS) {
            // If two radii on the same side would together fill or exceed that side, both of them
            // are dropped to zero instead of being scaled down. For example, width 10 with LeftTop
            // 6 and RightTop 5 gives 11 >= 10, so both top corners become square. These
            // assignments write into a copy of ARS, so the caller's radii object is kept.
            ARS = new TRadiuses(ARS);
            if (ARS.LeftTop + ARS.RightTop >= ARect.Width) {
                ARS.LeftTop = 0;
                ARS.RightTop = 0;
            }
            if (ARS.LeftBottom + ARS.RightBottom >= ARect.Width) {
                ARS.LeftBottom = 0;
                ARS.RightBottom = 0;
            }
            // The height checks run after the width checks, so a corner already zeroed for its
            // side counts as 0 here. For example, height 8 with LeftTop 5 and LeftBottom 4 zeroes
            // both left corners.
            if (ARS.LeftBottom + ARS.LeftTop >= ARect.Height) {
                ARS.LeftTop = 0;
                ARS.LeftBottom = 0;
            }
            if (ARS.RightBottom + ARS.RightTop >= ARect.Height) {
                ARS.RightBottom = 0;
                ARS.RightTop = 0;
            }

            int diameter = 0;
            TCornersRound corners = ARS.CornersRound;
            gp.Reset();
            // Bounding square for each corner arc. It starts at the top-left of ARect, and its X
            // and Y are moved for each later corner.
            Rectangle rectangle = new Rectangle(ARect.Location, new SD.Size(diameter, diameter));
            Point location = ARect.Location;
            Point point = ARect.Location;
            bool roundLeftBottom = (corners & TCornersRound.crLeftBottom) == TCornersRound.crLeftBottom;
            bool roundLeftTop = (corners & TCornersRound.crLeftTop) == TCornersRound.crLeftTop;
            bool roundRightTop = (corners & TCornersRound.crRightTop) == TCornersRound.crRightTop;
            bool roundRightBottom = (corners & TCornersRound.crRightBottom) == TCornersRound.crRightBottom;
            // An arc of radius r needs a bounding square of side 2r, so diameter is that side for the
            // current corner.
            diameter = 2 * ARS.LeftTop;
            rectangle.Width = diameter;
            rectangle.Height = diameter;
            if (roundLeftTop) {
                // Sweeps from 180 to 270 degrees, the top-left quarter of a circle. GraphicsPath
                // joins each new segment to the previous end point, so the figure stays connected.
                gp.AddArc(rectangle, 180f, 90f);
                location.X += diameter;
            }
            // The top edge stops where the top-right arc begins. For example, rect (0,0,20,10)
            // with RightTop 4 ends the line at x = 16, and the arc square is then 8x8 at x = 12.
            point.X = roundRightTop ? ARect.Right - ARS.RightTop : ARect.Right;
            gp.AddLine(location, point);
            diameter = 2 * ARS.RightTop;
            rectangle.Width = diameter;
            rectangle.Height = diameter;
            if (roundRightTop) {
                rectangle.X = ARect.Right - diameter;
                gp.AddArc(rectangle, 270f, 90f);
            }
            location.X = ARect.Right;
            // The right edge runs from below the top-right arc (or from the corner) down to the
            // start of the bottom-right arc (or to the bottom corner).
            location.Y = roundRightTop ? ARect.Top + ARS.RightTop : ARect.Top;
            point.X = ARect.Right;
            point.Y = roundRightBottom ? ARect.Bottom - ARS.RightBottom : ARect.Bottom;
            gp.AddLine(location, point);
            diameter = 2 * ARS.RightBottom;
            rectangle.Width = diameter;
            rectangle.Height = diameter;
            if (roundRightBottom) {
                rectangle.X = ARect.Right - diameter;
                rectangle.Y = ARect.Bottom - diameter;
                // The 0 to 90 degree sweep is the bottom-right quarter, because y grows downward
                // in GDI+.
                gp.AddArc(rectangle, 0f, 90f);
            }
            location.Y = ARect.Bottom;
            location.X = roundRightBottom ? ARect.Right - ARS.RightBottom : ARect.Right;
            point.Y = ARect.Bottom;
            point.X = roundLeftBottom ? ARect.Left + ARS.LeftBottom : ARect.Left;
            gp.AddLine(location, point);
            diameter = 2 * ARS.LeftBottom;
            rectangle.Width = diameter;
            rectangle.Height = diameter;
            if (roundLeftBottom) {
                rectangle.X = ARect.Left;
                rectangle.Y = ARect.Bottom - diameter;
                // The 90 to 180 degree sweep is the bottom-left quarter. Its square sits at the
                // left edge, diameter pixels above the bottom.
                gp.AddArc(rectangle, 90f, 90f);
            }
            location.X = ARect.Left;
            location.Y = roundLeftBottom ? ARect.Bottom - ARS.LeftBottom : ARect.Bottom;
            point.X = ARect.Left;
            point.Y = roundLeftTop ? ARect.Top + ARS.LeftTop : ARect.Top;
            // The last edge goes up the left side to where the top-left arc began, closing the
            // loop back to the first point.
            gp.AddLine(location, point);
            return gp;
        }

        /// <summary>
        /// The clone belongs to the caller and is unaffected when the shared gp is later reset.
        /// Callers that store it, such as DrawBackGroundPath, keep it in IDrawData.
        /// </summary>
        public static SD2.GraphicsPath GetRoundedGraphicsPathNew(SD.Rectangle ARect, TRadiuses ARS) {
            SD2.GraphicsPath item = GetRoundedGraphicsPath(ARect, ARS);
            item = (SD2.GraphicsPath)item.Clone();
            return item;
        }

        /// <summary>
        /// The local gp hides the static field, so this method never touches the shared path except
        /// through GetRoundedGraphicsPath. Square gives a rounded rectangle, and Bubble and Bagel
        /// give an ellipse inside ARect. Marker types not listed return an empty path.
        /// </summary>
        public static SD2.GraphicsPath GetGraphicsPath(SD.Rectangle ARect, TRadiuses ARS, TMarkerType tvs) {
            var gp = new SD2.GraphicsPath();
            switch ( tvs ) {
            case TMarkerType.Square:
                gp = GetRoundedGraphicsPathNew(ARect, ARS);
                break;
            case TMarkerType.Bubble:
                gp.AddEllipse(ARect);
                break;
            case TMarkerType.Diamond:
                // The diamond is a square rotated 45 degrees about a moved corner. That corner is
                // placed at the top-centre and raised by half the difference between diagonal and
                // side, so the diamond sits centred on the box. For example, a 20x20 box at (0,0)
                // moves the corner to (10,-4). After rotation, the corners lie near (10,-4),
                // (24.1,10.1), (10,24.3) and (-4.1,10.1).
                ARect.Location = new Point(ARect.X + ARect.Width / 2, ARect.Y - Convert.ToInt32((Math.Sqrt(2.0) - 1) / 2 * (double)ARect.Height));
                gp = GetGraphicsPath(ARect, ARS, TMarkerType.Square);
                var matrix = new SD2.Matrix();
                matrix.RotateAt(45.0f, ARect.Location);
                gp.Transform(matrix);
                break;
            case TMarkerType.Bagel:
                gp.AddEllipse(ARect);
                break;
            }
            return gp;
        }

        /// <summary>
        /// The gradient box is the path bounds grown by one pixel on every side. For example,
        /// bounds (5,5,20,10) become (4,4,22,12). If TCommon.Invalide rejects that size, nothing is
        /// drawn. The body is filled according to ADraw.FillType; any unlisted fill type fills
        /// ARegion with the solid Background colour.
        /// </summary>
        public static void DrawFillRegion(SD.Graphics g, IDrawData ADraw, SD.Region ARegion, SD2.GraphicsPath gp) {
            SD2.LinearGradientBrush linearGradientBrush;
            RectangleF bounds = gp.GetBounds();
            bounds.Offset(-1f, -1f);
            bounds.Size = new SD.SizeF(bounds.Width + 2f, bounds.Height + 2f);
            if (TCommon.Invalide(bounds.Size.ToSize())) {
                return;
            }
            switch ( ADraw.FillType ) {
            case TFillType.gtToBottom:
                // The two Transparent end colours are only needed by the constructor. The
                // InterpolationColors blend built from Gradient.Data and Positions decides the
                // colours across the height.
                linearGradientBrush = new SD2.LinearGradientBrush(bounds, Color.Transparent, Color.Transparent, SD2.LinearGradientMode.Vertical);
                linearGradientBrush.InterpolationColors = TGradientColor.ColorBlend(ADraw.Gradient.Data, ADraw.Gradient.Positions);
                g.FillPath(linearGradientBrush, gp);
                linearGradientBrush.Dispose();
                break;
            case TFillType.gtToRight:
                // This branch draws only when the first gradient position is 0; otherwise this
                // fill type paints nothing.
                if ( ADraw.Gradient.Positions[0] == 0 ) {
                    if ( ADraw.Gradient.GradientType == TGradientType.gtLinear ) {
                        linearGradientBrush = new SD2.LinearGradientBrush(bounds, ADraw.Gradient.From, ADraw.Gradient.Colors[ADraw.Gradient.Colors.Length - 1], SD2.LinearGradientMode.Horizontal);
                        if (ADraw.Gradient.Positions.Length >= 2) {
                            linearGradientBrush.InterpolationColors = TGradientColor.ColorBlend(ADraw.Gradient.Data, ADraw.Gradient.Positions);
                            g.FillPath(linearGradientBrush, gp);
                            // After a linear fill the caller's path is emptied. This is why
                            // DrawBackGroundRect and DrawBackGroundPath keep their own clone for
                            // hit testing and the border.
                            gp.Reset();
                            linearGradientBrush.Dispose();
                        }
                    } else {
                        g.Clip = ARegion;
                        // Every adjacent pair of positions makes one solid vertical stripe in
                        // Colors[i]. For example, positions [0, 0.5, 1] over a width of 100 paint
                        // x..x+50 in Colors[0] and x+50..x+100 in Colors[1]. The stripes are
                        // clipped to ARegion, and ResetClip then removes every clip, including one
                        // the caller had set.
                        var num = ADraw.Gradient.Positions.Length - 2;
				for ( var i = 0; i <= num; i += 1 ) {
                            var rectangleF = new RectangleF(bounds.X + ADraw.Gradient.Positions[i] * bounds.Width, bounds.Y, (ADraw.Gradient.Positions[i + 1] - ADraw.Gradient.Positions[i]) * bounds.Width, bounds.Height);
                            g.FillRectangle(new SD.SolidBrush(ADraw.Gradient.Colors[i]), rectangleF);
                        }
                        g.ResetClip();
                    }
                }
                break;
            case TFillType.gtCenterToEdge:
                // The path gradient runs from the centre of the grown bounds out to the path
                // outline, using the path's own points as the edge.
                var pathGradientBrush = new SD2.PathGradientBrush(gp);
                pathGradientBrush.InterpolationColors = TGradientColor.ColorBlend(ADraw.Gradient.Data, ADraw.Gradient.Positions);
                pathGradientBrush.CenterColor = ADraw.Gradient.From;
                pathGradientBrush.SurroundColors = new Color[] {
					ADraw.Gradient.To
				};
                pathGradientBrush.CenterPoint = TCommon.CenterPoint(bounds);
                g.FillPath(pathGradientBrush, gp);
                pathGradientBrush.Dispose();
                break;
            default:
                // A solid fill of the region, with no gradient.
                g.FillRegion(DrawCaches.GetBrush(ADraw.Background), ARegion);
                break;
            }
        }

        /// <summary>
        /// Painting order: the Outer margin, the body fill, shadow, outer light and inner light
        /// while clipped, then the border and 3D lines after the clip is restored. Both working
        /// rectangles are first shrunk by ADraw.Decreases.
        /// </summary>
        private static void DrawBackGroundRect(SD.Graphics g, IDrawData ADraw) {
            if (TCommon.Invalide(ADraw.Rect.Size))
                return;
            Rectangle rectangle = ADraw.Rect;
            Rectangle rect = ADraw.Rect;
            using (var region = new Region(rectangle)) {
                rectangle = TCommon.RectDecrease(rectangle, ADraw.Decreases);
                rect = TCommon.RectDecrease(rect, ADraw.Decreases);
                var gp = new SD2.GraphicsPath();
                var rectangle2 = rectangle;
                // Builds the fill area one pixel inside the border and then widens it by one. For
                // example, a decreased rectangle (0,0,10,10) gives a body of (1,1,9,9), while rect
                // grows to (0,0,11,11) for the shadow and outer light.
                rectangle2.Inflate(-1, -1);
                rectangle2.Width++;
                rectangle2.Height++;
                rect.Width++;
                rect.Height++;
                if (rectangle2.Width != 0 && rectangle2.Height != 0) {
                    gp.AddRectangle(rectangle2);
                }
                // A zero-sized inner area stores an empty path, so later hit testing or clipping
                // with ADraw.GraphicsPath finds nothing. ADraw keeps a clone, because
                // DrawFillRegion may reset gp.
                ADraw.GraphicsPath = (SD2.GraphicsPath)gp.Clone();
                using (var region2 = new Region(rectangle2)) {
                    Region clip = null;
                    // With ClipInPaint, all fills are limited to the full, undecreased Rect. The
                    // previous clip is saved and restored before the border is drawn.
                    if (ADraw.ClipInPaint) {
                        clip = g.Clip;
                        g.Clip = region;
                    }
                    // A fully transparent Outer colour skips this step. Otherwise the band between
                    // the full Rect and the decreased rectangle is painted.
                    if (ADraw.Outer.A != 0 ) {
                        region.Exclude(rectangle);
                        g.FillRegion(DrawCaches.GetBrush(ADraw.Outer), region);
                    }
                    // The body is filled into the inner region2. The shadow and lights drawn next
                    // use zero radii, which matches the square corners here.
                    DrawFillRegion(g, ADraw, region2, gp);
                    if (!TGradientColorMarginal.IsNullOrEmpty(ADraw.Shadow)) {
                        DrawShadow(g, ADraw.Shadow, rect, new TRadiuses(0), TMarkerType.Square);
                    }
                    if (!TGradientColorMarginal.IsNullOrEmpty(ADraw.OutingLight)) {
                        DrawLightOut(g, ADraw.OutingLight, rect, new TRadiuses(0), TMarkerType.Square);
                    }
                    if (!TGradientColorMarginal.IsNullOrEmpty(ADraw.InnerLight)) {
                        DrawLightInner(g, ADraw.InnerLight, rectangle2, new TRadiuses(0), TMarkerType.Square);
                    }
                    if (ADraw.ClipInPaint) {
                        if (clip == null) {
                            g.ResetClip();
                        } else {
                            g.Clip = clip;
                        }
                    }
                    // The border lies on the decreased rectangle itself, one pixel outside the
                    // body fill.
                    if (!TCommon.IsEmpty(ADraw.BorderColor)) {
                        g.DrawRectangle(DrawCaches.GetPen(ADraw.BorderColor), rectangle);
                    }
                    DrawLines3D(g, rectangle, ADraw.Lines3D);
                }
            }
        }

        /// <summary>
        /// Used for rounded, diamond, ellipse and None markers. If the decreased rectangle is
        /// invalid, it returns before anything is drawn.
        /// </summary>
        private static void DrawBackGroundPath(SD.Graphics g, IDrawData ADraw, TMarkerType tvs) {
            Rectangle rect = ADraw.Rect;
            using (Region Reg1 = new Region(rect)) {
                TRadiuses s_ = new TRadiuses(0);
                // Without radii, every corner is treated as radius 0.
                if (ADraw.Radiuses != null) {
                    s_ = ADraw.Radiuses;
                }
                rect = TCommon.RectDecrease(rect, ADraw.Decreases);
                if (TCommon.Invalide(rect.Size)) { return; }

                // Disposes any path already stored on ADraw before storing a rounded outline of
                // the rectangle shrunk by one pixel. An invalid shrunk size leaves
                // ADraw.GraphicsPath null at this point.
                if (ADraw.ClipInPaint) {
                    var xr = rect;
                    xr.Inflate(- 1, -1);
                    if (ADraw.GraphicsPath != null) {
                        ADraw.GraphicsPath.Dispose();
                        ADraw.GraphicsPath = null;
                    }
                    if (!(TCommon.Invalide(xr.Size))) {
                        ADraw.GraphicsPath = GetRoundedGraphicsPathNew(xr, s_);
                    }
                }
                SD2.GraphicsPath GP = GetGraphicsPath(rect, s_, tvs);
                // DrawFillRegion may reset GP, so the border at the end is drawn from this clone,
                // which is also stored on ADraw for later use.
                var dgp = (SD2.GraphicsPath)GP.Clone();
                ADraw.GraphicsPath = dgp;

                using (Region Reg2 = new Region(GP)) {
                    if (ADraw.Outer.A != 0) {
                        // Reg1 keeps the whole undecreased Rect minus the shape, so the Outer
                        // colour also fills the corners cut off by rounding.
                        Reg1.Exclude(Reg2);
                        g.FillRegion((Brush)DrawCaches.GetBrush(ADraw.Outer), Reg1);
                    }
                    Region Reg3 = new Region(GP);
                    DrawFillRegion(g, ADraw, Reg3, GP);

                    if (!TGradientColorMarginal.IsNullOrEmpty(ADraw.Shadow)) {
                        DrawShadow(g, ADraw.Shadow, rect, s_, tvs);
                    }
                    if (!TGradientColorMarginal.IsNullOrEmpty(ADraw.OutingLight)) {
                        DrawLightOut(g, ADraw.OutingLight, rect, s_, tvs);
                    }
                    if (!TGradientColorMarginal.IsNullOrEmpty(ADraw.InnerLight)) {
                        DrawLightInner(g, ADraw.InnerLight, rect, s_, tvs);
                    }
                    // The 3D lines are clipped to the shape, so they bend with the rounded
                    // corners. The ResetClip that follows leaves the Graphics with no clip.
                    DrawLines3D(g, rect, Reg2, ADraw.Lines3D);
                    g.DrawPath(DrawCaches.GetPen(ADraw.BorderColor), dgp);
                    g.ResetClip();
                }
            }
        }

        /// <summary>
        /// Copies each real radius into fictrad, putting width in place of any corner whose radius
        /// is 0. For example, LeftTop 5 with the rest 0 and width 3 gives LeftTop 5 and 3 for the
        /// other three corners.
        /// </summary>
        private static void GetFictRad(TRadiuses fictrad, TRadiuses realrad, int width) {
            if (realrad.LeftBottom == 0) {
                fictrad.LeftBottom = width;
            } else {
                fictrad.LeftBottom = realrad.LeftBottom;
            }

            if (realrad.RightBottom == 0) {
                fictrad.RightBottom = width;
            } else {
                fictrad.RightBottom = realrad.RightBottom;
            }

            if (realrad.LeftTop == 0) {
                fictrad.LeftTop = width;
            } else {
                fictrad.LeftTop = realrad.LeftTop;
            }

            if (realrad.RightTop == 0) {
                fictrad.RightTop = width;
            } else {
                fictrad.RightTop = realrad.RightTop;
            }
        }

        /// <summary>
        /// Paints a shadow offset from the shape and lying outside it, since the shape area is
        /// excluded from both fills. An empty rect or null shadow draws nothing, and a zero offset
        /// is passed to DrawLightOut instead.
        /// </summary>
        public static void DrawShadow(SD.Graphics g, TGradientColorMarginal Shadow, SD.Rectangle Rect, TRadiuses radius, TMarkerType tvs) {
            if (Rect.IsEmpty) {
                return;
            }
            if (Shadow == null)
                return;
            TGradientColorMarginal shadow = Shadow;
            shadow.Offset = Shadow.Offset;
            if (Shadow.Offset.X == 0 && Shadow.Offset.Y == 0) {
                DrawLightOut(g, Shadow, Rect, radius, tvs);
                return;
            }
            Rectangle border = Rect;
            int shadowWidth = 0;
            // The width is either absolute pixels or a fraction of the shorter side. For example,
            // a 40x20 rect with PerGradientWidth 0.25 gives 5.
            if (shadow.Absolute) {
                shadowWidth = (int)shadow.WidthPixel;
            } else {
                shadowWidth = Convert.ToInt32(shadow.PerGradientWidth * Math.Min(border.Width, border.Height));
            }
            Rectangle rectShadow = Rect;
            Rectangle rect = Rect;
            rect.Inflate(shadowWidth, shadowWidth);
            // Continuing the 40x20 example: rect grows to 50x30 and num = 25, and an offset of
            // (3,4) gives a length g1 of 5. Then x = 30*25/(30-20) = 75 in integer arithmetic.
            // When shadowWidth is 0 the heights match, x stays 0, and any non-zero offset returns
            // without drawing.
            int num = Convert.ToInt32(0.5 * Math.Max(rect.Width, rect.Height));
            float g1 = (float)Math.Sqrt(Shadow.Offset.X  * Shadow.Offset.X + Shadow.Offset.Y * Shadow.Offset.Y);
            float x = 0;
            if (rect.Height != rectShadow.Height) {
                x = (float)((rect.Height * num / (rect.Height - rectShadow.Height)));
            }
            if (g1 > (double)x) {
                return;
            }
            float f = 0;
            if (x != 0.0f) {
                f = 1.0f - g1 / x;
            }
            // The scale factor f = 1 - 5/75 ≈ 0.933 makes the shadow box about 46.7x28. That box
            // is centred on the rect's centre point moved by the offset, so longer offsets give
            // smaller shadows.
            SD.SizeF sizeF = new SD.SizeF(f * rect.Width, f * rect.Height);
            Point pointcenter = TCommon.CenterPoint(rectShadow);
            pointcenter.Offset(Shadow.Offset);
            Point point;
            point = new Point((int)Math.Round(pointcenter.X - sizeF.Width / 2.0f), (int)Math.Round(pointcenter.Y - sizeF.Height / 2.0f));

            RectangleF rfShadow = new RectangleF(point, sizeF);
            RectangleF inShadow = rfShadow;
            if (shadowWidth > Math.Min(inShadow.Width, inShadow.Height)) {
                inShadow.Inflate(- shadowWidth, -shadowWidth);
            }
            SD2.GraphicsPath gpfull = new SD2.GraphicsPath();
            SD2.GraphicsPath gpinside = new SD2.GraphicsPath();
            SD2.GraphicsPath gphole = new SD2.GraphicsPath();
            TRadiuses ara = new TRadiuses(0);
            TRadiuses arr = new TRadiuses(0);
            if (tvs != TMarkerType.Bubble) {
                // For non-ellipse markers, zero-radius corners of the hole path get min(3, half
                // the shorter shadow side). That is 3 in the example, so the hole has slightly
                // rounded corners where the shape has square ones.
                GetFictRad(ara, radius, Convert.ToInt32(Math.Min(3, 0.5 * Math.Min(rfShadow.Width, rfShadow.Height))));
            }
            gpfull = GetGraphicsPath(border, radius, tvs);
            gpinside = GetGraphicsPath(TCommon.ToRectangle(rfShadow), radius, tvs);
            gphole = GetGraphicsPath(TCommon.ToRectangle(rfShadow), ara, tvs);
            // The solid part is the offset shape minus its softer-cornered copy minus the object
            // itself. This fills only the corner slivers, in the last shadow colour. For Bubble
            // both paths are the same ellipse, so this region is empty.
            Region r = new Region(gpinside);
            r.Exclude(gphole);
            r.Exclude(gpfull);
            g.FillRegion(new SD.SolidBrush(shadow.Data[shadow.Data.Length - 1]), r);
            if (!(gphole.GetBounds().IsEmpty)) {
                SD2.PathGradientBrush pgb = new SD2.PathGradientBrush(gphole);
                pgb.CenterPoint = TCommon.CenterPoint(rfShadow);
                pgb.CenterColor = shadow.Data[shadow.Data.Length - 1];
                SD2.ColorBlend cb = new SD2.ColorBlend();
                shadow.AssignToPathColorBlendInvert(cb);
                pgb.InterpolationColors = cb;
                // Focus scales of 1 - 2*width/side, floored at 0, keep the centre colour over the
                // inner part. The gradient ramps only across a band about shadowWidth wide. In the
                // example these are about 0.79 and 0.64.
                pgb.FocusScales = new SD.PointF(Math.Max(0, 1 - 2 * shadowWidth / rfShadow.Width), Math.Max(0, 1 - 2 * shadowWidth / rfShadow.Height));
                Region r2 = new Region(gphole);
                r2.Exclude(gpfull);
                g.FillRegion(pgb, r2);
                pgb.Dispose();
            }
        }

        /// <summary>
        /// Paints a light band along the inside of the shape. A zero-sized rect or the None marker
        /// draws nothing.
        /// </summary>
        public static void DrawLightInner(SD.Graphics g, TGradientColorMarginal InnerLight, SD.Rectangle Rect, TRadiuses radius, TMarkerType tvs) {
            if (Rect.Width == 0 || Rect.Height == 0 || tvs == TMarkerType.None) {
                return;
            }
            TGradientColorMarginal light = InnerLight;
            InnerLight.Offset = InnerLight.Offset;
            int lightWidth = 0;
            // The width is capped at half the shorter side. For example, a 40x20 rect with
            // PerGradientWidth 0.25 gives 5, while a fraction above 1 or an absolute width of 10
            // or more gives 10.
            if (light.Absolute) {
                if (light.WidthPixel < 0.5 * Math.Min(Rect.Width, Rect.Height)) {
                    lightWidth = light.WidthPixel;
                } else {
                    lightWidth = Convert.ToInt32(0.5 * Math.Min(Rect.Width, Rect.Height));
                }
            } else if (light.PerGradientWidth <= 1.0f) {
                lightWidth = Convert.ToInt32(light.PerGradientWidth * Math.Min(Rect.Width, Rect.Height));
            } else {
                lightWidth = Convert.ToInt32(0.5 * Math.Min(Rect.Width, Rect.Height));
            }
            Point lightCenter = TCommon.CenterPoint(Rect);
            lightCenter.Offset(light.Offset);
            Rectangle rectLight = new Rectangle();
            // The unlit core is the rect shrunk by the width on each side: 30x10 in the example.
            // Its ratio to the rect becomes the focus scales below, 0.75 by 0.5.
            SD.Size szLight = new SD.Size(Math.Max(0, Rect.Width - 2 * lightWidth), Math.Max(0, Rect.Height - 2 * lightWidth));
            if (szLight.Width != 0 && szLight.Height != 0) {
                Point ptLight = new Point((int)Math.Max(0, Convert.ToInt32(lightCenter.X - szLight.Width * (lightCenter.X - Rect.Left) / Rect.Width)), (int)Math.Max(0, Convert.ToInt32(lightCenter.Y - szLight.Height * (lightCenter.Y - Rect.Top) / Rect.Height)));
                rectLight = new Rectangle(ptLight, szLight);
            }
            var g1 = new PointF(rectLight.Width / (float)Rect.Width, rectLight.Height / (float)Rect.Height);
            TRadiuses ara = new TRadiuses(0);
            TRadiuses arr = new TRadiuses(0);
            if (tvs != TMarkerType.Bubble) {
                // For non-ellipse markers, zero-radius corners get half the light width. Integer
                // division gives 2 for a width of 5.
                GetFictRad(arr, radius, Convert.ToInt32(lightWidth / 2));
                GetFictRad(ara, radius, Convert.ToInt32(lightWidth / 2));
            }
            SD2.GraphicsPath gpfull = new SD2.GraphicsPath();
            SD2.GraphicsPath gpinside = new SD2.GraphicsPath();
            SD2.GraphicsPath gphole = new SD2.GraphicsPath();
            rectLight = new Rectangle(0, 0, 0, 0);
            gpfull = GetGraphicsPath(rectLight, ara, tvs);
            if (0.5 * Math.Min(rectLight.Width, rectLight.Height) <= ara.RightTop) {
                gpfull.Reset();
            }
            // Subtracting the corner-softened copy from the real shape leaves the square-corner
            // slivers, which are filled solid with the first light colour.
            gphole = GetGraphicsPath(Rect, radius, tvs);
            gpinside = GetGraphicsPath(Rect, arr, tvs);
            Region r = new Region(gphole);
            r.Exclude(gpinside);
            g.FillRegion(new SD.SolidBrush(light.Data[0]), r);
            // When the light width reaches half the shorter side, gpfull is emptied, so the
            // gradient fills the whole inner path.
            if (lightWidth >= Convert.ToInt32(0.5 * Math.Min(Rect.Width, Rect.Height))) {
                gpfull.Reset();
            }
            if (gpinside == null || gpinside.PointCount == 0) {
                return;
            }
            // The path gradient is centred on the offset light centre. Its blend comes from
            // AssignToPathColorBlend, and the focus scales above keep the core in the centre
            // colour.
            var pgb = new SD2.PathGradientBrush(gpinside);
            SD2.ColorBlend oPCB = new SD2.ColorBlend();
            light.AssignToPathColorBlend(oPCB);
            pgb.InterpolationColors = oPCB;
            pgb.CenterPoint = lightCenter;
            pgb.FocusScales = g1;
            Region r2 = new Region(gpinside);
            r2.Exclude(gpfull);
            g.FillRegion(pgb, r2);
            pgb.Dispose();
        }

        public static void DrawLightOut(SD.Graphics g, TGradientColorMarginal OutLight, SD.Rectangle Rect, TRadiuses radius, TMarkerType tvs) {
        }

        /// <summary>
        /// Draws with the Square marker, which takes the plain rectangle route when no corner is
        /// flagged as rounded.
        /// </summary>
        public static void DrawBackground(SD.Graphics g, IDrawData DrawBack) {
            DrawBackground(g, DrawBack, TMarkerType.Square);
        }

        /// <summary>
        /// Writes rect into DrawBack.Rect before drawing, so the data object keeps the new
        /// rectangle afterwards.
        /// </summary>
        public static void DrawBackground(SD.Graphics g, IDrawData DrawBack, Rectangle rect) {
            DrawBack.Rect = rect;
            DrawBackground(g, DrawBack);
        }

        public static void DrawBackground(SD.Graphics g, IDrawData DrawBack, Rectangle rect, TMarkerType marker) {
            DrawBack.Rect = rect;
            DrawBackground(g, DrawBack, marker);
        }

        public static void DrawBackground(SD.Graphics g, IDrawData DrawBack, TMarkerType tvs) {
            // A CornersRound of 0 means no corner flag is set, so a square marker needs no path.
            if ((DrawBack.Radiuses.CornersRound == 0) && tvs == TMarkerType.Square) {
                DrawBackGroundRect(g, DrawBack);
                return;
           }
            // These markers are filled shapes with gradient and effects. Any other marker goes to
            // DrawBackGroundShape, which draws outlines only.
            if (tvs == TMarkerType.Diamond || tvs == TMarkerType.Square || tvs == TMarkerType.Bubble || tvs == TMarkerType.None) {
                DrawBackGroundPath(g, DrawBack, tvs);
                return;
            }
            DrawBackGroundShape(g, DrawBack, tvs);
        }

        /// <summary>
        /// Draws outline markers with a pen in the Background colour and BorderWidth, using
        /// high-quality smoothing that is restored at the end. DrawBack.GraphicsPath receives a
        /// fresh path of the hit area: the marker itself, or the whole Rect for Cross, CrossBuck
        /// and SquareBorder. A marker with no case gets an empty path.
        /// </summary>
        private static void DrawBackGroundShape(SD.Graphics g, IDrawData DrawBack, TMarkerType tvs) {
            DrawBack.GraphicsPath = new SD2.GraphicsPath();
            var blackPen = new Pen(DrawBack.Background, DrawBack.BorderWidth);
            TRectUsial rectUsial = new TRectUsial( DrawBack.Rect );
            SD2.SmoothingMode oldSM = g.SmoothingMode;
            g.SmoothingMode = SD2.SmoothingMode.HighQuality;
            switch ( tvs ) {
            case TMarkerType.Bagel:
                g.DrawEllipse(blackPen, DrawBack.Rect);
                DrawBack.GraphicsPath.AddEllipse(DrawBack.Rect);
                break;
            case TMarkerType.Cross:
                g.DrawLine(blackPen, new Point(rectUsial.Left, rectUsial.CenterVert), new Point(rectUsial.Right, rectUsial.CenterVert));
                g.DrawLine(blackPen, new Point(rectUsial.CenterHorz, rectUsial.Top), new Point(rectUsial.CenterHorz, rectUsial.Bottom));
                DrawBack.GraphicsPath.AddRectangle(DrawBack.Rect);
                break;
            case TMarkerType.CrossBuck:
                g.DrawLine(blackPen, rectUsial.LTCorner, rectUsial.RBCorner);
                g.DrawLine(blackPen, rectUsial.LBCorner, rectUsial.RTCorner);
                DrawBack.GraphicsPath.AddRectangle(DrawBack.Rect);
                break;
            case TMarkerType.DiamondBorder:
                var diamondRect = DrawBack.Rect;
                diamondRect.Location = new Point(diamondRect.X + rectUsial.Width / 2, diamondRect.Y - (int)Math.Round((Math.Sqrt(2) - 1) / 2 * diamondRect.Height));
                // Uses the same corner shift and 45 degree rotation as the Diamond case in
                // GetGraphicsPath. The result is assigned to the shared field gp, so the next
                // GetRoundedGraphicsPath or DrawSortedSymbol call resets and reuses this object.
                // AddPath below copies its figures into DrawBack.GraphicsPath first.
                gp = GetGraphicsPath(diamondRect, new TRadiuses(0), TMarkerType.Square);
                SD2.Matrix mtrx = new SD2.Matrix();
                mtrx.RotateAt(45, diamondRect.Location);
                gp.Transform(mtrx);
                g.DrawPath(blackPen, gp);
                DrawBack.GraphicsPath.AddPath(gp, false);
                break;
            case TMarkerType.DownTriangle:
                Point[] mas = { rectUsial.LTCorner, rectUsial.RTCorner, rectUsial.BCenter };
                g.DrawPolygon(blackPen, mas);
                DrawBack.GraphicsPath.AddPolygon(mas);
                break;
            case TMarkerType.LeftTriangle:
                Point[] mas1 = { rectUsial.LCenter, rectUsial.RTCorner, rectUsial.RBCorner };
                g.DrawPolygon(blackPen, mas1);
                DrawBack.GraphicsPath.AddPolygon(mas1);
                break;
            case TMarkerType.RightTriangle:
                Point[] mas2 = { rectUsial.LTCorner, rectUsial.RCenter, rectUsial.LBCorner };
                g.DrawPolygon(blackPen, mas2);
                DrawBack.GraphicsPath.AddPolygon(mas2);
                break;
            case TMarkerType.SquareBorder:
                g.DrawRectangle(blackPen, DrawBack.Rect);
                DrawBack.GraphicsPath.AddRectangle(DrawBack.Rect);
                break;
            case TMarkerType.UpTriangle:
                Point[] mas3 = { rectUsial.TCenter, rectUsial.RBCorner, rectUsial.LBCorner };
                g.DrawPolygon(blackPen, mas3);
                DrawBack.GraphicsPath.AddPolygon(mas3);
                break;
            case TMarkerType.UpTriangle90:
                Point[] mas4 = { rectUsial.LBCorner, rectUsial.RTCorner, rectUsial.RBCorner };
                g.DrawPolygon(blackPen, new Point[] {
					rectUsial.LBCorner,
					rectUsial.RTCorner,
                    rectUsial.RBCorner }
                );
                DrawBack.GraphicsPath.AddPolygon(mas4);
                break;
            case TMarkerType.DownTriangle90:
                Point[] mas5 = { rectUsial.LTCorner, rectUsial.RBCorner, rectUsial.LBCorner };
                g.DrawPolygon(blackPen, mas5);
                DrawBack.GraphicsPath.AddPolygon(mas5);
                break;
            case TMarkerType.Arc:
                // A sweep from 0 to 180 degrees runs clockwise through the bottom, because y grows
                // downward, so the pie is the lower half of the ellipse.
                g.DrawPie(blackPen, DrawBack.Rect, 0, 180);
                DrawBack.GraphicsPath.AddPie(DrawBack.Rect, 0, 180);
                break;
            }
            g.SmoothingMode = oldSM;
        }

        private static TRectUsial AlignByFormat(ref TRectUsial RectUsial, SD.StringFormat ASF) {
            return RectUsial;
        }

        /// <summary>
        /// Sizes a text-and-image block, aligns it inside RectTIArea by AlignText and AlignLine,
        /// then splits it into text and image rectangles by ImagePosition. The text's right edge is
        /// finally limited to the area's right edge.
        /// </summary>
        private static void LayoutImageText(IDrawData ADraw, out Rectangle AText, out Rectangle AImage) {
            Rectangle ar = ADraw.RectTIArea;
            TRectUsial rect = new TRectUsial( ar );
            SD.Size aSTR = ADraw.StringLimit;
            // Without an image, the block is the whole area. With one, StringLimit is first capped
            // to the area, then grown to hold the image with a 2-pixel gap. For example,
            // StringLimit 60x14 and a 16x16 image on the left give 78x16.
            if (ADraw.Image == null) {
                aSTR = rect.RectSharp.Size;
            } else {
                aSTR.Width = (int)Math.Min(aSTR.Width, rect.Width);
                aSTR.Height = (int)Math.Min(aSTR.Height, rect.Height);
                SD.Size xsz = ADraw.Image.Size;
                switch ( ADraw.ImagePosition ) {
                case TImagePosition.ipTopOnText:
                case TImagePosition.ipBottomOnText:
                    aSTR.Width = (int)Math.Max(aSTR.Width, xsz.Width);
                    aSTR.Height = ADraw.StringLimit.Height + xsz.Height + 2;
                    break;
                case TImagePosition.ipLeftOnText:
                case TImagePosition.ipRightOnText:
                    aSTR.Height = (int)Math.Max(aSTR.Height, xsz.Height);
                    aSTR.Width = ADraw.StringLimit.Width + xsz.Width + 2;
                    break;
                case TImagePosition.ipUnderText:
                    aSTR.Width = (int)Math.Max(aSTR.Width, xsz.Width);
                    aSTR.Height = (int)Math.Max(aSTR.Height, xsz.Height);
                    break;
                }
            }

            switch ( ADraw.AlignText ) {
            case StringAlignment.Near:
                rect.Right = rect.Left + aSTR.Width;
                break;
            case System.Drawing.StringAlignment.Center:
                // Centering only moves the left edge when the area is wider than the block. For
                // example, a 100-wide area at x = 0 with a 78-wide block gives left 11 and right
                // 89. A narrower area keeps its left edge and lets the block overhang on the
                // right.
                if (rect.Width > aSTR.Width) {
                    rect.Left = rect.Left + (rect.Width - aSTR.Width) / 2;
                }
                rect.Right = rect.Left + aSTR.Width;
                break;
            case System.Drawing.StringAlignment.Far:
                rect.Left = rect.Right - aSTR.Width;
                break;
            }
            switch ( ADraw.AlignLine ) {
            case StringAlignment.Near:
                rect.Bottom = rect.Top + aSTR.Height;
                break;
            case System.Drawing.StringAlignment.Center:
                rect.Top = rect.Top + (rect.Height - aSTR.Height) / 2;
                rect.Bottom = rect.Top + aSTR.Height;
                break;
            case System.Drawing.StringAlignment.Far:
                // The far line alignment moves only the top edge, by the block height.
                rect.Top = rect.Bottom - aSTR.Height;
                break;
            }
            TRectUsial rimage = rect;
            TRectUsial rtext = rect;
            if (ADraw.Image != null) {
                SD.Size szimage = ADraw.Image.Size;
                bool vdelta = false;
                bool hdelta = false;
                switch ( ADraw.ImagePosition ) {
                case TImagePosition.ipBottomOnText:
                    rimage.Top = rect.Bottom - szimage.Height;
                    rtext.Bottom = rtext.Bottom - szimage.Height;
                    hdelta = true;
                    break;
                case TImagePosition.ipTopOnText:
                    rimage.Bottom = rect.Top + szimage.Height;
                    rtext.Top = rtext.Top + szimage.Height;
                    hdelta = true;
                    break;
                case TImagePosition.ipLeftOnText:
                    rimage.Right = rect.Left + szimage.Width;
                    rtext.Left = rtext.Left + szimage.Width;
                    vdelta = true;
                    break;
                case TImagePosition.ipRightOnText:
                    rimage.Left = rect.Right - szimage.Width;
                    rtext.Right = rtext.Right - szimage.Width;
                    vdelta = true;
                    break;
                case TImagePosition.ipUnderText:
                    vdelta = hdelta = true;
                    break;
                }
                // With the image above or below the text, it is centred horizontally when it is
                // narrower than the text. Otherwise the text is centred at the StringLimit width.
                if (hdelta) {
                    if (szimage.Width < rtext.Width) {
                        rimage.Left = rect.Left + (rect.Width - szimage.Width) / 2;
                        rimage.Right = rimage.Left + szimage.Width;
                    } else {
                        rtext.Left = rect.Left + (rect.Width - ADraw.StringLimit.Width) / 2;
                        rtext.Right = rtext.Left + ADraw.StringLimit.Width;
                    }
                }
                // With the image beside the text, it is centred vertically. When the image is at
                // least as tall as the text, the text is also recentred at the StringLimit height.
                if (vdelta) {
                    if (szimage.Height < rtext.Height) {
                        rimage.Top = rect.Top + (rect.Height - szimage.Height) / 2;
                        rimage.Bottom = rimage.Top + szimage.Height;
                    } else {
                        rtext.Top = rect.Top + (rect.Height - ADraw.StringLimit.Height) / 2;
                        rtext.Bottom = rtext.Top + ADraw.StringLimit.Height;
                        rimage.Top = rect.Top + (rect.Height - szimage.Height) / 2;
                        rimage.Bottom = rimage.Top + szimage.Height;
                    }
                }
            }
            rtext.Right = Math.Min(rtext.Right, ar.Right);
            AText = rtext.RectSharp;
            AImage = rimage.RectSharp;
        }
        
        private static void DrawText(SD.Graphics g, IDrawData ADraw, SD.Rectangle r) {
            g.DrawString(ADraw.DrawingText, ADraw.Font, DrawCaches.GetBrush(ADraw.ForeColor), r, ADraw.StringFormat);
        }

        /// <summary>
        /// Draws the image scaled to fill r, whatever its own size.
        /// </summary>
        private static void DrawImage(SD.Graphics g, ISettingsSizing ADraw, SD.Rectangle r) {
            g.DrawImage(ADraw.Image, r);
        }

        public static void DrawTextImage(SD.Graphics g, IDrawData ADraw) {
            DrawTextImage(g, ADraw, (SI.ImageAttributes)null);
        }

        /// <summary>
        /// Lays out first, then draws the image before the text, so text overlaps the image where
        /// they meet.
        /// </summary>
        public static void DrawTextImage(SD.Graphics g, IDrawData ADraw, SI.ImageAttributes attr) {
            Rectangle ar;
            Rectangle ai;
            LayoutImageText(ADraw, out ar, out ai);
            if (ADraw.Image != null) {
                // A stretched image fills the whole ADraw.Rect rather than the computed image
                // slot. Unstretched images keep their own size at the slot's top-left, and attr
                // switches to the overload that applies image attributes over the full source in
                // pixels.
                if (ADraw.ImageStretch) {
                    DrawImage(g, ADraw, ADraw.Rect);
                } else {
                    if (attr == null)
                        g.DrawImage(ADraw.Image, ai.Location);
                    else
                        g.DrawImage(ADraw.Image, new Rectangle(ai.Location, ADraw.Image.Size), 0, 0, ADraw.Image.Width, ADraw.Image.Height, SD.GraphicsUnit.Pixel, attr);
                }
            }
            // Null or empty text skips DrawString entirely.
            if (ADraw.DrawingText != null ) if (ADraw.DrawingText.Length > 0) {
                DrawText(g, ADraw, ar);
            }
        }

        /// <summary>
        /// Draws rotated text only; the image is drawn only on the horizontal path through
        /// DrawTextImage. ToBottom relies on the rotated StringFormat from TCommon.Rotate alone.
        /// Other directions rotate the Graphics by -90 degrees.
        /// </summary>
        internal static void DrawTextImageByDirection(SD.Graphics g, IDrawData ADrawData, TTextDirection ADirection) {
            if (ADirection == TTextDirection.ToHorizontal) {
                DrawTextImage(g, ADrawData);
                return;
            }
            Rectangle importText = ADrawData.RectTIArea;
            var Sf = ADrawData.StringFormat;
            Sf = TCommon.Rotate(Sf, ADirection);
            if (ADirection == TTextDirection.ToBottom) {
                g.DrawString(ADrawData.DrawingText, ADrawData.Font, new SD.SolidBrush(ADrawData.ForeColor), importText, Sf);
                return;
            }
            // Changes the area's size with TCommon.Invert, then moves its top down by the new
            // width. This places the rect so that the -90 degree turn about its top-left corner
            // brings it over the original area.
            importText.Size = TCommon.Invert(importText.Size);
            importText.Y += importText.Width;
            // Graphics.Transform returns a copy, so changes to source take effect only once
            // assigned back. The clone in mtx brings back the caller's transform afterwards.
            SD2.Matrix mtx = g.Transform.Clone() as SD2.Matrix;
            SD2.Matrix source = g.Transform;
            source.RotateAt(-90, new SD.PointF(importText.X, importText.Y));
            Brush oRedBrush = new SD.SolidBrush(ADrawData.ForeColor);
            g.Transform = source;
            g.DrawString(ADrawData.DrawingText, ADrawData.Font, oRedBrush, importText, Sf);
            g.ResetTransform();
            g.Transform = mtx;
        }

        /// <summary>
        /// Angles 0, -90 and 90 use the simpler routines; any other angle draws the text along a
        /// line through ARotateCenter. Matrix calls prepend by default, so the text is rotated by
        /// -AAngle degrees about ARotateCenter, which becomes the origin.
        /// </summary>
        internal static void DrawTextImageByAngleHorizontal(SD.Graphics g, IDrawData ADrawData, int AAngle, Point ARotateCenter) {
            if (AAngle == 0) {
                DrawTextImage(g, ADrawData);
                return;
            }
            if (AAngle == -90) {
                DrawTextImageByDirection(g, ADrawData, TTextDirection.ToBottom);
                return;
            }
            if (AAngle == 90) {
                DrawTextImageByDirection(g, ADrawData, TTextDirection.ToTop);
                return;
            }
            SD2.Matrix mtx = g.Transform.Clone() as SD2.Matrix;
            SD2.Matrix source = g.Transform;
            source.Translate(ARotateCenter.X, ARotateCenter.Y);
            // Worked example with h = 14 and AAngle 45: d = 7/90, delta1 = 5.5 and h1 ≈ 4.95. With
            // a Rect 60 high and a centre 10 below its top, W ≈ 39.55 and w = W/cos 45° ≈ 55.9.
            // That is the text length whose vertical extent fits the remaining height.
            int h = ADrawData.StringOnce.Height;
            var d = (h / 2) / 90.0;
            var delta1 = 2 + Math.Abs(AAngle) * d;
            var h1 = h / 2.0 * Math.Abs(Math.Sin((90 - AAngle) * Math.PI / 180));
            var h2 = ARotateCenter.Y - ADrawData.Rect.Top;
            var W = ADrawData.Rect.Height - h1 - delta1 - h2;
            var w = W / Math.Abs(Math.Cos((90 - AAngle) * Math.PI / 180));
            source.RotateAt(-AAngle, Point.Empty);
            Rectangle rectText;
            // Positive angles put the text box before the origin, ending delta1 short of it and
            // right-aligned. For 45 degrees its top is -7 + 4 = -3. Negative angles start delta1
            // after the origin, left-aligned. Both branches change StringFormat.Alignment on the
            // data object, and the change stays after the call.
            if (AAngle > 0) {
                g.Transform = source;
                rectText = new Rectangle((int)(-w - delta1), -h / 2 + Convert.ToInt32((90 - AAngle) * d), (int)w, h);
                ADrawData.StringFormat.Alignment = StringAlignment.Far;
            } else {
                g.Transform = source;
                rectText = new Rectangle(Convert.ToInt32(delta1), -h / 2 + Convert.ToInt32((90 + AAngle) * d), (int)w, h);
                ADrawData.StringFormat.Alignment = StringAlignment.Near;
            }
            Brush oRedBrush = new SD.SolidBrush(ADrawData.ForeColor);
            g.DrawString(ADrawData.DrawingText, ADrawData.Font, oRedBrush, rectText, ADrawData.StringFormat);
            g.ResetTransform();
            g.Transform = mtx;
        }

        /// <summary>
        /// Same special cases as the horizontal variant. Here the text is rotated by +AAngle about
        /// ARotateCenter, and its length is fitted to the width between the centre and the Rect's
        /// right edge.
        /// </summary>
        internal static void DrawTextImageByAngleVertical(SD.Graphics g, IDrawData ADrawData, int AAngle, Point ARotateCenter) {
            if (AAngle == 0) {
                DrawTextImage(g, ADrawData);
                return;
            }
            if (AAngle == -90) {
                DrawTextImageByDirection(g, ADrawData, TTextDirection.ToBottom);
                return;
            }
            if (AAngle == 90) {
                DrawTextImageByDirection(g, ADrawData, TTextDirection.ToTop);
                return;
            }
            int h = ADrawData.StringOnce.Height;
            SD2.Matrix mtx = g.Transform.Clone() as SD2.Matrix;
            SD2.Matrix source = g.Transform;
            source.Translate(ARotateCenter.X, ARotateCenter.Y);
            // Worked example with h = 14 and AAngle 30: delta1 = 2 + 60·7/90 ≈ 6.67 and h1 = 3.5.
            // With a width of 80 and a centre 5 from the right edge, W ≈ 64.8 and w ≈ 74.9. That
            // puts the box at x = -82, y = -5.
            var d = (h / 2) / 90.0;
            var delta1 = 2 + (90 - Math.Abs(AAngle)) * d;
            double h1 = (h / 2.0 * Math.Abs(Math.Sin(AAngle * Math.PI / 180)));
            var h2 = Math.Abs(ADrawData.Rect.Right - ARotateCenter.X);
            var W = ADrawData.Rect.Width - h1 - delta1 - h2;
            var w = W / Math.Abs(Math.Cos(AAngle * Math.PI / 180));
            source.RotateAt(AAngle, Point.Empty);
            g.Transform = source;
            Rectangle rectText = new Rectangle(0, 0, Convert.ToInt32(w), h);
            rectText.X = Convert.ToInt32(-w - delta1);
            rectText.Y = -h / 2 + Convert.ToInt32(AAngle * d);
            // This sets AlignText, which LayoutImageText reads in later layouts, not the
            // StringFormat passed to DrawString below.
            ADrawData.AlignText = StringAlignment.Far;
            Brush oRedBrush = new SD.SolidBrush(ADrawData.ForeColor);
            g.DrawString(ADrawData.DrawingText, ADrawData.Font, oRedBrush, rectText, ADrawData.StringFormat);
            g.ResetTransform();
            g.Transform = mtx;
        }
    }

}
