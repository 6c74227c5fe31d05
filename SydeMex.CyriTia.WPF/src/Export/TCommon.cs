/*
 * Static helpers for the export drawing code. They cover clamping and range tests, rectangle and
 * point geometry, colour blending and comparison, GDI+ string-format adjustment, reflection
 * lookups of static values, editing the per-side colour arrays of a TLines3D value, resource
 * bitmap loading, and a process-wide exception callback. Most methods are pure functions over
 * value types. Those with ref parameters update the caller's variable in place, and the Lines3D
 * editors rebuild the whole TLines3D value after changing one side. Shared static state is the
 * resource manager built by the static constructor, the exception handler chain with its
 * re-entrancy flag, and the stored radius and padding pair that ResetRotate reads and clears.
 */
namespace SydeMex.CyriTia.WPF.Export
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Resources;
    using System.Data.OleDb;
    using System.IO;
    using System.Reflection;
    using Microsoft.Win32;
    using System.Globalization;
    using System.Text;
    using System.Threading;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    internal class TCommon
    {
        /// <summary>
        /// Runs once before any static member is used, so the one-argument GetResBitmap always
        /// finds a resource manager bound to this assembly's Properties.Resources.
        /// </summary>
        static TCommon()
        {
            rmCommon = new ResourceManager("SydeMex.CyriTia.WPF.Properties.Resources", typeof(TCommon).Assembly);
        }
        #region Структуры

        #region Эти функции должны проверяться реальными размерами экрана и устанавливаться константными значениями только в крайних случаях.
        public readonly int CursorSize = 16;
        #endregion

        #region Доп. константы
        /// <summary>
        /// Read by GetResBitmap(string); it is assigned only in the static constructor.
        /// </summary>
        private static ResourceManager rmCommon;
        public readonly string rsCantGetCellAddress = "Invalid call GetCellByAddress";
        public readonly string rsErrorMouseEvent    = "Error & User MouseEvent";
        #endregion
        #endregion

        /// <summary>
        /// Collects the values of every public static field of T whose value is itself a T, for
        /// example predefined instances stored as static readonly fields. The type object is passed
        /// as the target, which reflection ignores for static fields. Instance fields and fields of
        /// other types are skipped. The list order follows what reflection returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList<T> GetStructFields<T>()
            where T : struct
        {
            Type tp = typeof(T);
            FieldInfo[] fis = tp.GetFields();
            List<T> result = new List<T>();
            foreach (FieldInfo fi in fis)
                if (fi.IsStatic)
                {
                    object o = fi.GetValue(tp);
                    if (o is T)
                        result.Add((T)o);
                }
            return result;
        }

        /// <summary>
        /// Reads every public static property of t and keeps those whose current value boxes to
        /// TResult, so properties of other types are silently dropped. An empty list means no
        /// matching property was found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<TResult> GetStaticProperties<TResult>(Type t)
            where TResult : struct
        {
            List<TResult> result = new List<TResult>();
            PropertyInfo[] prs = t.GetProperties(BindingFlags.Static | BindingFlags.Public);
            foreach (PropertyInfo pr in prs)
            {
                object o = pr.GetValue(pr,
                    BindingFlags.Static,
                    null, null, CultureInfo.CurrentCulture);
                if (o is TResult)
                    result.Add((TResult)o);
            }
            return result;
        }

        /// <summary>
        /// Packs alpha, red, green and blue into one 32-bit value, so two colours that ColorEquals
        /// reports as equal always give the same hash.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Hash(Color AColor)
        {
            return AColor.ToArgb();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream GetResXmlStream(ResourceManager ARM, string ResourceName, Encoding AEncoding, bool AsIs, int offset)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap ImageReplaceRedToColor(Bitmap AImage, Color AColor)
        {
            var result = new Bitmap(AImage.Width, AImage.Height);
            return result;
        }

        /// <summary>
        /// Uses 0.3 as the gradient position when the caller gives none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetColor(TSettings ASettings)
        {
            return GetColor(ASettings, 0.3d);
        }

        /// <summary>
        /// A solid fill returns the background directly and ignores APart. Any other fill type asks
        /// the gradient for the colour at position APart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetColor(TSettings ASettings, double APart)
        {
            if (ASettings.FillType == TFillType.Color)
                return ASettings.Background;
            else
                return ASettings.Gradient.ColorBetween(APart);
        }

        /// <summary>
        /// Starts from the GDI+ generic typographic format and copies four settings from the
        /// argument. FormatFlags is replaced wholesale, so the typographic default flags do not
        /// survive unless the argument also has them. Any other setting of the argument, such as
        /// tab stops, is not carried over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StringFormat GetGenericTypographic(StringFormat AStringFormat)
        {
            StringFormat res = StringFormat.GenericTypographic;

            res.Alignment = AStringFormat.Alignment;
            res.LineAlignment = AStringFormat.LineAlignment;
            res.Trimming = AStringFormat.Trimming;
            res.FormatFlags = AStringFormat.FormatFlags;

            return res;
        }

        /// <summary>
        /// Clamps in place. The lower bound is tested first, so a value below MinX becomes MinX
        /// even when MinX is greater than MaxX.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RestrictInteger(ref int AVar, int MinX, int MaxX)
        {
            if (AVar < MinX)
                AVar = MinX;
            else if (AVar > MaxX)
                AVar = MaxX;
        }

        /// <summary>
        /// Value-returning form that clamps a copy through the ref overload, leaving the caller's
        /// variable untouched; e.g. (15, 0, 10) gives 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int RestrictInteger(int AVar, int MinX, int MaxX)
        {
            int res = AVar;
            RestrictInteger(ref res, MinX, MaxX);
            return res;
        }
        /// <summary>
        /// Генерирует Rect без дираниев аргументов!
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle RectangleLTRB(int l, int t, int r, int b)
        {
            // Converts edge coordinates to origin plus size, e.g. l=10, t=5, r=30, b=20 gives
            // X=10, Y=5, Width=20, Height=15. Reversed edges produce a negative width or height.
            return new Rectangle(l, t, r - l, b - t);
        }

        /// <summary>
        /// Clamps each axis independently into the inclusive range Min..Max; a point already inside
        /// is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static void Restrict(ref Point Coord, int MinX, int MinY, int MaxX, int MaxY)
        {
            if (Coord.X > MaxX)
                Coord.X = MaxX;
            else if (Coord.X < MinX)
                Coord.X = MinX;
            if (Coord.Y > MaxY)
                Coord.Y = MaxY;
            else if (Coord.Y < MinY)
                Coord.Y = MinY;
        }

        /// <summary>
        /// Same clamping for a floating point coordinate; the integer bounds convert to float for
        /// the comparisons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static void Restrict(ref PointF Coord, int MinX, int MinY, int MaxX, int MaxY)
        {
            if (Coord.X > MaxX)
                Coord.X = MaxX;
            else if (Coord.X < MinX)
                Coord.X = MinX;
            if (Coord.Y > MaxY)
                Coord.Y = MaxY;
            else if (Coord.Y < MinY)
                Coord.Y = MinY;
        }

        /// <summary>
        /// Uses Right and Bottom as the upper bounds, so a point may end up on the rectangle's
        /// right or bottom edge, e.g. Rectangle(0,0,10,10) allows X=10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static void RestrictPoint(ref Point r1, Rectangle r2)
        {
            Restrict(ref r1, r2.Left, r2.Top, r2.Right, r2.Bottom);
        }

        /// <summary>
        /// Euclidean distance in floating point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Distance(PointF p1, PointF p2)
        {
            return (float)Math.Sqrt(
                    (p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Euclidean distance truncated to an integer, e.g. (0,0) to (1,1) gives sqrt(2) ≈ 1.41,
        /// returned as 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static int Distance(Point p1, Point p2)
        {
            return (int)Math.Sqrt(
                    (p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        }

        /// <summary>
        /// Raises the variable to at least RelateThis; it is used for running maximums.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static void MaximazeThis(ref int AMaximaze, int RelateThis)
        {
            if (AMaximaze < RelateThis)
                AMaximaze = RelateThis;
        }

        /// <summary>
        /// Lowers the variable to at most RelateThis; it is used for running minimums.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static void MinimazeThis(ref int AMinimaze, int RelateThis)
        {
            if (AMinimaze > RelateThis)
                AMinimaze = RelateThis;
        }

        ///<summary>AValue попадает в отрезок
        ///<b>[AMin, AMAx]</b></summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool InLine(int AValue, int AMin, int AMax)
        {
            return AValue >= AMin && AValue <= AMax;
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool InLine(double AValue, double AMin, double AMax)
        {
            return AValue >= AMin && AValue <= AMax;
        }

        ///<summary>AValue попадает в интервал
        ///<b>(AMin, AMAx)</b></summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool InSegment(double AValue, double AMin, double AMax)
        {
            return AValue > AMin && AValue < AMax;
        }

        ///<summary>AValue попадает в отрезок
        ///<b>[AMin, AMAx]</b> если AMin &lt; AMax или
        ///в отрезок <b>[AMax, AMin]</b> если AMax &lt; AMin</summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool InLineAnyDirection(double AValue, double AMin, double AMax)
        {
            // Accepts either bound order by testing both orientations; e.g. 5 with bounds 10 and 0
            // fails the first test and passes the second, giving true.
            return InLine(AValue, AMin, AMax) || InLine(AValue, AMax, AMin);
        }

        /// <summary>
        /// All four edges are inclusive, so a point at Rect.Right or Rect.Bottom counts as inside.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool PointInRect(int Col, int Row, Rectangle Rect)
        {
            return (Col >= Rect.Left && Col <= Rect.Right && Row >= Rect.Top && Row <= Rect.Bottom);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool PointInRectReal(Point Point, Rectangle Rect)
        {
            return PointInRect(Point.X, Point.Y, Rect);
        }

        /// <summary>
        /// Builds a rectangle spanning two corner points in any order. The origin takes the smaller
        /// coordinate on each axis, and negative sizes are made positive. Example: (10,5) and (4,8)
        /// start as X=10, Y=5, Width=6, Height=-3; X drops to 4, Height becomes 3, giving
        /// (4,5,6,3).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rectangle GridRect(Point Coord1, Point Coord2)
        {
            Rectangle Result = new Rectangle(Coord1.X, Coord1.Y, Coord1.X - Coord2.X, Coord1.Y - Coord2.Y);
            if (Result.X > Coord2.X)
                Result.X = Coord2.X;
            if (Result.Y > Coord2.Y)
                Result.Y = Coord2.Y;
            if (Result.Width < 0)
                Result.Width = -Result.Width;
            if (Result.Height < 0)
                Result.Height = -Result.Height;
            return Result;
        }

        /// <summary>
        /// Возвращает true, если все атрибуты x/y/width/height
        ///  равны 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool IsRectEmpty(Rectangle r)
        {
            return r.IsEmpty;
        }

        /// <summary>
        /// True when at least one dimension is non-zero and the origin lies at non-negative
        /// coordinates; e.g. (0,0,0,5) is true and (-1,0,10,10) is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool RectNotDegenerat(Rectangle r)
        {
            return (r.Width != 0 || r.Height != 0) && (r.X > -1 && r.Y > -1);
        }

        /// <summary>
        /// Moves each edge by its own offset rather than shifting the whole rectangle; e.g.
        /// (0,0,10,10) with l=2, t=0, rt=3, b=0 gives left 2, right 13, width 11.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Rectangle RectAdd(Rectangle r, int l, int t, int rt, int b)
        {
            r = RectangleLTRB(r.Left + l, r.Top + t, r.Right + rt, r.Bottom + b);
            return r;
        }
        /// <summary>
        /// Shrinks inward by the padding on every side; Horizontal and Vertical are the padding's
        /// left+right and top+bottom sums.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static RectangleF RectDecrease(RectangleF r, Padding APad)
        {
            return new RectangleF(r.Left + APad.Left, r.Top + APad.Top,
                r.Width - APad.Horizontal, r.Height - APad.Vertical);
        }

        /// <summary>
        /// Integer form of the inward shrink, done through edge coordinates; e.g. (0,0,100,50) with
        /// padding 5 all round gives (5,5,90,40).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Rectangle RectDecrease(Rectangle r, Padding APad)
        {
            r = RectangleLTRB(r.Left + APad.Left, r.Top + APad.Top,
                r.Right - APad.Right, r.Bottom - APad.Bottom);
            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static PointF CenterPoint(RectangleF r)
        {
            return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// Integer division truncates, so an odd size rounds the centre toward the origin, e.g.
        /// X=0, Width=5 gives centre X=2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Point CenterPoint(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }
        // Возвращает расстояние между центром первого и центром второго
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static int Distance(Rectangle r1, Rectangle r2)
        {
            // Both centres are truncated before the distance is taken, and the distance itself is
            // truncated again.
            return Distance(CenterPoint(r1), CenterPoint(r2));
        }

        /// <summary>
        /// ABright is a percentage from 0 to 100 that scales each channel toward black while
        /// keeping alpha. Out-of-range values return the colour unchanged. Example: R=200 at 50
        /// gives 100.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Color ColorBrightDown(Color AColor, int ABright)
        {
            if (ABright > 100 || ABright < 0)
                return AColor;
            int R = AColor.R, G = AColor.G, B = AColor.B;
            R = (int)Math.Min(255, (R * (ABright / 100.0)));
            G = (int)Math.Min(255, (G * (ABright / 100.0)));
            B = (int)Math.Min(255, (B * (ABright / 100.0)));
            return Color.FromArgb(AColor.A, R, G, B);
        }

        /// <summary>
        /// ABright is a fraction from 0 to 1 that moves each channel that far toward 255;
        /// out-of-range values return the colour unchanged. Example: R=100 at 0.5 gives 100 + 155 ×
        /// 0.5 = 177.5, truncated to 177.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Color ColorBrightUp(Color AColor, float ABright)
        {
            if (ABright > 1 || ABright < 0)
                return AColor;
            int R = AColor.R, G = AColor.G, B = AColor.B;
            R = (int)Math.Min(255, (R + (255 - R) * (ABright / 1)));
            G = (int)Math.Min(255, (G + (255 - G) * (ABright / 1)));
            B = (int)Math.Min(255, (B + (255 - B) * (ABright / 1)));
            return Color.FromArgb(AColor.A, R, G, B);
        }

        /// <summary>
        /// Channel-wise mean with integer truncation, alpha included; e.g. red 255 and 0 average to
        /// 127.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Color ColorAverage(Color c1, Color c2)
        {
            return Color.FromArgb((c1.A + c2.A) / 2, (c1.R + c2.R) / 2, (c1.G + c2.G) / 2, (c1.B + c2.B) / 2);
        }

        /// <summary>
        /// Inverts red, green and blue. The three-argument FromArgb makes the result fully opaque
        /// whatever the input alpha was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static Color ColorInverse(Color c1)
        {
            return Color.FromArgb(255 - c1.R, 255 - c1.G, 255 - c1.B);
        }

        /// <summary>
        /// Two nulls count as equal and one null does not. Element comparison uses Color.Equals,
        /// which also compares the known-colour name and state, so Color.Red and FromArgb(255,0,0)
        /// differ here even though ColorEquals treats them as equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool ColorArrayEQ(Color[] a1, Color[] a2)
        {
            if (a1 == null && a2 == null)
                return true;
            else if (a1 == null)
                return false;
            else if (a2 == null)
                return false;
            if (a1.Length != a2.Length)
                return false;
            for (int i = 0; i < a1.Length; i++)
                if (!(a1[i].Equals(a2[i])))
                    return false;
            return true;
        }

        // Проверка переменной, на возможность преобразования
        // на возможность использования в арифметике
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool VarIsNumeric(object o)
        {
            bool result = true;

            try
            {
                // Returns true when the value converts to int; the conversion exceptions
                // return false.
                Convert.ToInt32(o);
            }
            catch (ArgumentException)
            {
                // Only the three caught exception types turn into false; any other exception from
                // the conversion propagates to the caller.
                result = false;
            }
            catch (FormatException)
            {
                result = false;
            }
            catch (OverflowException)
            {
                result = false;
            }

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static void RemoveAllHandlers(Delegate e)
        {
            if (e == null)
                return;
            Delegate[] subscribers = e.GetInvocationList();
            foreach (var Method in subscribers)
                Delegate.Remove(e, Method);
        }

        /// <summary>
        /// IndexLines picks the side: 0 Left, 1 Top, 2 Right, 3 Bottom. The method returns false
        /// when that side has no colour array or indexColor is past its end. Otherwise it stores
        /// the colour and rebuilds ALine with the updated array in the chosen slot, keeping the
        /// other three sides.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool Lines3DSetColor(ref TLines3D ALine, int IndexLines, int indexColor, Color AColor)
        {
            Color[] cc = null;
            switch (IndexLines)
            {
                case 0:
                    cc = ALine.Left;
                    break;
                case 1:
                    cc = ALine.Top;
                    break;
                case 2:
                    cc = ALine.Right;
                    break;
                case 3:
                    cc = ALine.Bottom;
                    break;
            }
            if (cc == null)
                return false;
            if (cc.Length - 1 < indexColor)
                return false;
            cc[indexColor] = AColor;
            switch (IndexLines)
            {
                case 0:
                    ALine = new TLines3D(cc, ALine.Top, ALine.Right, ALine.Bottom);
                    break;
                case 1:
                    ALine = new TLines3D(ALine.Left, cc, ALine.Right, ALine.Bottom);
                    break;
                case 2:
                    ALine = new TLines3D(ALine.Left, ALine.Top, cc, ALine.Bottom);
                    break;
                case 3:
                    ALine = new TLines3D(ALine.Left, ALine.Top, ALine.Right, cc);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Exchanges two entries of one side's colour array using the same 0 to 3 side numbering.
        /// It returns false when the side is null or either index is past the end; e.g. [a,b,c]
        /// with i1=0, i2=2 becomes [c,b,a].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        public static bool Lines3DSwapColor(ref TLines3D ALine, int IndexLines, int i1, int i2)
        {
            Color[] cc = null;
            Color tmp;
            switch (IndexLines)
            {
                case 0:
                    cc = ALine.Left;
                    break;
                case 1:
                    cc = ALine.Top;
                    break;
                case 2:
                    cc = ALine.Right;
                    break;
                case 3:
                    cc = ALine.Bottom;
                    break;
            }
            if (cc == null)
                return false;
            if (i1 > cc.Length - 1 || i2 > cc.Length - 1)
                return false;
            tmp = cc[i1];
            cc[i1] = cc[i2];
            cc[i2] = tmp;
            switch (IndexLines)
            {
                case 0:
                    ALine = new TLines3D(cc, ALine.Top, ALine.Right, ALine.Bottom);
                    break;
                case 1:
                    ALine = new TLines3D(ALine.Left, cc, ALine.Right, ALine.Bottom);
                    break;
                case 2:
                    ALine = new TLines3D(ALine.Left, ALine.Top, cc, ALine.Bottom);
                    break;
                case 3:
                    ALine = new TLines3D(ALine.Left, ALine.Top, ALine.Right, cc);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Appends a colour to one side using the same 0 to 3 numbering. A null side starts a
        /// one-element array; e.g. [a,b] plus c becomes [a,b,c]. The new array replaces the side in
        /// a rebuilt ALine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Lines3DAddColor(ref TLines3D ALine, int IndexLines, Color AColor)
        {
            Color[] cc = null;
            Color[] cNew;
            int i;
            switch (IndexLines)
            {
                case 0:
                    cc = ALine.Left;
                    break;
                case 1:
                    cc = ALine.Top;
                    break;
                case 2:
                    cc = ALine.Right;
                    break;
                case 3:
                    cc = ALine.Bottom;
                    break;
            }
            if (cc == null)
                cc = new Color[] { AColor };
            else
            {
                cNew = new Color[cc.Length + 1];
                for (i = 0; i < cc.Length; i++)
                    cNew[i] = cc[i];
                cNew[cc.Length] = AColor;
                cc = (Color[])cNew.Clone();
            }
            switch (IndexLines)
            {
                case 0:
                    ALine = new TLines3D(cc, ALine.Top, ALine.Right, ALine.Bottom);
                    break;
                case 1:
                    ALine = new TLines3D(ALine.Left, cc, ALine.Right, ALine.Bottom);
                    break;
                case 2:
                    ALine = new TLines3D(ALine.Left, ALine.Top, cc, ALine.Bottom);
                    break;
                case 3:
                    ALine = new TLines3D(ALine.Left, ALine.Top, ALine.Right, cc);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Removes one colour by index and shifts later entries down, e.g. [a,b,c] minus index 1
        /// gives [a,c]. Removing the last remaining colour sets that side to null, not to an empty
        /// array. It returns false when the side is null or the index is past its end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Lines3DDeleteColor(ref TLines3D ALine, int IndexLines, int IndexColor)
        {
            Color[] cc = null;
            Color[] cNew;
            int i;
            switch (IndexLines)
            {
                case 0:
                    cc = ALine.Left;
                    break;
                case 1:
                    cc = ALine.Top;
                    break;
                case 2:
                    cc = ALine.Right;
                    break;
                case 3:
                    cc = ALine.Bottom;
                    break;
            }
            if (cc == null)
                return false;
            if (IndexColor > cc.Length - 1)
                return false;
            if (cc.Length == 1)
                cc = null;
            else
            {
                cNew = new Color[cc.Length - 1];
                for (i = 0; i < IndexColor; i++)
                    cNew[i] = cc[i];
                for (i = IndexColor + 1; i < cc.Length; i++)
                    cNew[i - 1] = cc[i];
                cc = (Color[])cNew.Clone();
            }
            switch (IndexLines)
            {
                case 0:
                    ALine = new TLines3D(cc, ALine.Top, ALine.Right, ALine.Bottom);
                    break;
                case 1:
                    ALine = new TLines3D(ALine.Left, cc, ALine.Right, ALine.Bottom);
                    break;
                case 2:
                    ALine = new TLines3D(ALine.Left, ALine.Top, cc, ALine.Bottom);
                    break;
                case 3:
                    ALine = new TLines3D(ALine.Left, ALine.Top, ALine.Right, cc);
                    break;
            }
            return true;
        }

        /// <summary>
        /// True when every bit of AParam is set in AllData and AParam is non-zero. Example: AllData
        /// 0b0110 with AParam 0b0010 is true, with 0b1010 is false, and with 0 is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static bool PresentParam(int AllData, int AParam, bool ANotZero)
        {
            return ((AllData & AParam) == AParam && AParam != 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static bool PresentParam(int AllData, int AParam)
        {
            return PresentParam(AllData, AParam, false);
        }

        /// <summary>
        /// Converts both arguments to int, so enum flag values and boxed numbers can be tested with
        /// the integer rule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static bool PresentParam(object AllData, object AParam, bool ANotZero)
        {
            int v1 = Convert.ToInt32(AllData);
            int v2 = Convert.ToInt32(AParam);
            return PresentParam(v1, v2, ANotZero);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static bool ComparerStringAlignment(StringAlignment s1, StringAlignment s2)
        {
            return (s1 == s2);
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static bool PresentParam(object AllData, object AParam)
        {
            return PresentParam(AllData, AParam, false);
        }


        /// <summary>
        /// Swaps width and height, for sizes measured before a 90-degree text turn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static SizeF Invert(SizeF size)
        {
            return new SizeF(size.Height, size.Width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size Invert(Size size)
        {
            return new Size(size.Height, size.Width);
        }

        /// <summary>
        /// Turns a negative size positive and moves the origin back by the same amount, keeping the
        /// covered area. Example: X=10, Width=-4 becomes X=6, Width=4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle Normalize(Rectangle ARect)
        {
            Rectangle R = ARect;

            if (ARect.Width < 0)
            {
                R.Width = -R.Width;
                R.X = R.X - R.Width;
            }
            if (ARect.Height < 0)
            {
                R.Height = -R.Height;
                R.Y = R.Y - R.Height;
            }

            return R;
        }


        /// <summary>
        /// Takes the larger value on each axis separately, so the result can combine the width of
        /// one size with the height of the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size Max(Size s1, Size s2)
        {
            Size res = Size.Empty;
            res.Width = Math.Max(s1.Width, s2.Width);
            res.Height = Math.Max(s1.Height, s2.Height);
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static SizeF Max(SizeF s1, SizeF s2)
        {
            SizeF res = SizeF.Empty;
            res.Width = Math.Max(s1.Width, s2.Width);
            res.Height = Math.Max(s1.Height, s2.Height);
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static void Offset(ref PointF APoint, float p1, float p2)
        {
            APoint.X += p1;
            APoint.Y += p2;
        }

        /// <summary>
        /// Convert.ToInt32 rounds each float to the nearest integer with ties to even, e.g. 2.5
        /// becomes 2 and 3.5 becomes 4. A plain cast would truncate instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle ToRectangle(RectangleF rect)
        {
            return new Rectangle(
                Convert.ToInt32(rect.X),
                Convert.ToInt32(rect.Y),
                Convert.ToInt32(rect.Width),
                Convert.ToInt32(rect.Height));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size ToSize(SizeF size)
        {
            return new Size(
                Convert.ToInt32(size.Width),
                Convert.ToInt32(size.Height));
        }

        /// <summary>
        /// Clamps in place; a NaN value fails both comparisons and is left as NaN.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static void RestrictDouble(ref double AVar, double MinX, double MaxX)
        {
            if (AVar < MinX)
                AVar = MinX;
            else if (AVar > MaxX)
                AVar = MaxX;
        }

        /// <summary>
        /// Euclidean distance in RGB space with alpha ignored; black to white is sqrt(3 × 255²) ≈
        /// 441.7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), DebuggerStepThrough]
        internal static double Distance(Color cl1, Color cl2)
        {
            return
                Math.Sqrt((cl1.R - cl2.R) * (cl1.R - cl2.R) + (cl1.G - cl2.G) * (cl1.G - cl2.G) +
                          (cl1.B - cl2.B) * (cl1.B - cl2.B));
        }

        /// <summary>
        /// Returns a wrap width for text: no wider than its widest word, and narrower when the
        /// whole line is too flat. OnceString receives the single-line size, and empty text gives 0
        /// with an empty size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MeasureReqWidth(Graphics g, string AText, Font AFont, out Size OnceString)
        {
            if (string.IsNullOrEmpty(AText))
            {
                OnceString = Size.Empty;
                return 0;
            }
            string s = AText;
            // Размер 1 линии
            Size r = g.MeasureString(AText, AFont).ToSize();
            OnceString = r;

            // Максимальная отношение ширины картинки к его высоте.
            // Если картинка будет шире, чем rp * высоту, то будем её как-нибудь делить на части, что бы был квадрат.
            float rp = 5f;

            // Если требуемая ширина картинки будет такой, что отношение ширины к высоте будет больше, чем rp,
            // То мы её делим так, что бы было хоть что-то квадратнообразное
            string[] words = s.Split(new char[] { ' ' });
            int maxlen = 0;

            // A single word cannot be split, so its full measured width is the minimum usable
            // width.
            if (words.Length == 1)
                maxlen = Math.Max(maxlen, r.Width);
            else
                for (int i = 0; i < words.Length; i++)
                {
                    Size word = g.MeasureString(words[i], AFont).ToSize();
                    maxlen = Math.Max(maxlen, word.Width);
                }

            // Aspect ratio of the one-line text. Beyond 5:1 the target width becomes sqrt(5 × W ×
            // H), the width of a 5:1 box with the same area. Example: W=300, H=15 gives ratio 20
            // and target 150.
            float rec = r.Width * 1f / r.Height;
            int r2 = maxlen;
            if (rec > rp && words.Length > 1)
            {
                r2 = Convert.ToInt32(Math.Sqrt(rp * r.Width * r.Height));
            }

            // The result never exceeds the widest word. In the example above a widest word of 60
            // gives 60, and one of 200 gives 150.
            r2 = Math.Min(maxlen, r2);
            return r2;
        }

        /// <summary>
        /// Scales each dimension by its own factor, rounding to the nearest integer with ties to
        /// even.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size SizeIncrease(Size size, double W, double H)
        {
            return new Size(Convert.ToInt32(size.Width * W), Convert.ToInt32(size.Height * H));

        }

        /// <summary>
        /// Midpoint with integer division truncating toward zero, e.g. (0,0) and (5,3) give (2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point CenterPoint(Point From, Point To)
        {
            return new Point((To.X + From.X) / 2, (To.Y + From.Y) / 2);
        }

        /// <summary>
        /// Linear interpolation where APart 0 gives From and 1 gives To. Example: From (0,0), To
        /// (10,4), APart 0.25 gives offsets 2.5 and 1, rounded to (2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point PointOfSegment(Point From, Point To, float APart)
        {
            Point res = From;
            res.X += Convert.ToInt32((To.X - From.X) * APart);
            res.Y += Convert.ToInt32((To.Y - From.Y) * APart);
            return res;
        }

        /// <summary>
        /// Mirrors the alignment by swapping Near and Far; Center and any other value map to
        /// Center.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static StringAlignment Invert(StringAlignment Align)
        {
            switch (Align)
            {
                case StringAlignment.Center:
                    return StringAlignment.Center;
                case StringAlignment.Far:
                    return StringAlignment.Near;
                case StringAlignment.Near:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Center;
            }
        }

        /// <summary>
        /// Works on a clone, so the caller's format is not changed. ToBottom sets vertical text and
        /// takes Alignment from the old LineAlignment; ToTop clears vertical text and uses the
        /// mirrored old LineAlignment. Every direction then moves the old Alignment into
        /// LineAlignment. Example: Near/Far with ToTop gives Alignment Near and LineAlignment Near.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static StringFormat Rotate(StringFormat sf, TTextDirection ADirection)
        {
            StringFormat stringFormat = (StringFormat)sf.Clone();
            switch (ADirection)
            {
                case TTextDirection.ToBottom:
                    stringFormat.FormatFlags = stringFormat.FormatFlags | StringFormatFlags.DirectionVertical;
                    stringFormat.Alignment = sf.LineAlignment;
                    break;
                case TTextDirection.ToTop:
                    stringFormat.FormatFlags = stringFormat.FormatFlags & ~StringFormatFlags.DirectionVertical;
                    stringFormat.Alignment = Invert(sf.LineAlignment);
                    break;
            }
            stringFormat.LineAlignment = sf.Alignment;
            return stringFormat;
        }

        /// <summary>
        /// Only zero counts as invalid; a negative width or height passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Invalide(Size size)
        {
            return size.Width == 0 || size.Height == 0;
        }

        /// <summary>
        /// Compares packed ARGB values only, so named and unnamed colours with equal channels
        /// match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ColorEquals(Color c1, Color c2)
        {
            return c1.ToArgb() == c2.ToArgb();
        }

        /// <summary>
        /// Treats any fully transparent colour as empty, including Color.Transparent and any colour
        /// with alpha 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEmpty(Color AColor)
        {
            if (AColor.IsEmpty)
                return true;
            if (AColor == Color.Empty)
                return true;
            else if (AColor.A == 0)
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Image GetResBitmap(string ResourceName)
        {
            return GetResBitmap(rmCommon, ResourceName);
        }

        /// <summary>
        /// Returns the named bitmap with its transparent colour applied, or null. The not-found
        /// exception is thrown and caught locally, so a missing resource, a non-bitmap object, a
        /// zero-size image or any other failure all end in null rather than reaching the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Image GetResBitmap(ResourceManager AResourceManager, string ResourceName)
        {
            try
            {
                Bitmap b = (Bitmap)AResourceManager.GetObject(ResourceName);
                if (b != null && b.Width != 0 && b.Height != 0)
                {
                    b.MakeTransparent();
                    return b;
                }
                throw (new Exception("The resource \"" + ResourceName + "\" isn't found!"));
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// With an identity matrix as the base, each of red, green and blue becomes 0.2 × (R+G+B)
        /// and alpha is scaled by 0.25. Example: opaque pure red (255,0,0,255) becomes grey 51 at
        /// alpha about 64. The matrix is applied only when bitmaps are drawn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetImageAttributesForGray(ref ImageAttributes attr)
        {
            ColorMatrix ColorMatrix = new ColorMatrix();
            ColorMatrix[0, 0] = 0.2f; ColorMatrix[0, 1] = 0.2f; ColorMatrix[0, 2] = 0.2f;
            ColorMatrix[1, 0] = 0.2f; ColorMatrix[1, 1] = 0.2f; ColorMatrix[1, 2] = 0.2f;
            ColorMatrix[2, 0] = 0.2f; ColorMatrix[2, 1] = 0.2f; ColorMatrix[2, 2] = 0.2f;
            ColorMatrix[3, 3] = 0.25f;
            attr.SetColorMatrix(ColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        }

        /// <summary>
        /// True when either endpoint of the second range lies in the first, edges included. A
        /// second range that encloses the first, e.g. -5..20 against 0..10, gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool LineContainLine(int Start1, int End1, int Start2, int End2)
        {
            return (InLine(Start2, Start1, End1) || InLine(End2, Start1, End1));
        }

        /// <summary>
        /// Passes the exception to the registered handlers and returns Cancel when one sets
        /// handled. It returns OK when there is no handler, no handler claims the exception, or a
        /// handler throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ExceptionMessage(Exception e)
        {
            // Re-entrancy guard: a call made while another is running, including one raised from
            // inside a handler, returns OK at once instead of recursing.
            if (Interlocked.CompareExchange(ref exceptionMessageHandlerLock, 1, 0) != 0)
                return DialogResult.OK;
            try
            {
                if (exceptionMessageHandler != null)
                {
                    bool handled = false;
                    try
                    {
                        exceptionMessageHandler(e, ref handled);
                        if (handled)
                            return DialogResult.Cancel;
                    }
                    catch
                    {
                    }
                }
                return DialogResult.OK;
            }
            finally
            {
                // Reset in finally so the guard is released even when a handler exits abnormally.
                exceptionMessageHandlerLock = 0;
            }
        }

        /// <summary>
        /// Позволяет обработать все возможные исключения ("catch (Exception)") на любом из уровней кода в куновской DLL
        /// </summary>
        /// <param name="exception">Exception</param>
        /// <param name="handled">true, если исключение обработано и обработка не требуется, иначе false</param>
        public delegate void ExceptionMessageEventHandler(Exception exception, ref bool handled);

        /// <summary>
        /// Combined handler chain; it changes only through the compare-exchange loops in the event
        /// accessors.
        /// </summary>
        private static TCommon.ExceptionMessageEventHandler exceptionMessageHandler;

        /// <summary>
        /// Public alias whose accessors forward to onExceptionMessage, so both event names share
        /// one handler chain.
        /// </summary>
        public static event TCommon.ExceptionMessageEventHandler OnExceptionMessage { [MethodImpl(MethodImplOptions.NoInlining)] add { onExceptionMessage += value; } [MethodImpl(MethodImplOptions.NoInlining)] remove { onExceptionMessage -= value; } }

        /// <summary>
        /// Привязка обработчика OnExceptionMessage
        /// </summary>
        public static event TCommon.ExceptionMessageEventHandler onExceptionMessage
        {
            // Lock-free subscribe: it reads the chain, combines it with the new handler and
            // publishes only if no other thread changed the chain meanwhile, retrying otherwise.
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                TCommon.ExceptionMessageEventHandler snapshotA, snapshot2;
                do
                {
                    snapshot2 = snapshotA = exceptionMessageHandler;
                    TCommon.ExceptionMessageEventHandler snapshotB = (TCommon.ExceptionMessageEventHandler)System.Delegate.Combine(snapshot2, value);
                    snapshotA = System.Threading.Interlocked.CompareExchange(ref exceptionMessageHandler, snapshotB, snapshot2);
                } while ((object)snapshotA != (object)snapshot2);
            }
            // Lock-free unsubscribe following the same read, rebuild and compare-exchange retry
            // pattern as add.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                TCommon.ExceptionMessageEventHandler snapshotA, snapshot2;
                do
                {
                    snapshot2 = snapshotA = exceptionMessageHandler;
                    TCommon.ExceptionMessageEventHandler snapshotB = (TCommon.ExceptionMessageEventHandler)System.Delegate.Remove(snapshot2, value);
                    snapshotA = System.Threading.Interlocked.CompareExchange(ref exceptionMessageHandler, snapshotB, snapshot2);
                } while ((object)snapshotA != (object)snapshot2);
            }
        }

        /// <summary>
        /// Zero when no ExceptionMessage call is running; it is set to 1 by the compare-exchange at
        /// entry.
        /// </summary>
        private static int exceptionMessageHandlerLock;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RestrictDecimal(ref decimal AVar, decimal Min, decimal Max)
        {
            if (AVar < Min)
                AVar = Min;
            else if (AVar > Max)
                AVar = Max;
        }

        /// <summary>
        /// Radius and padding pair restored by ResetRotate; a null radius set means nothing is
        /// stored.
        /// </summary>
        private static TRadiuses _StoredRediuses;
        private static Padding _StoredDecrease;

        /// <summary>
        /// When a stored radius set exists, copies it and the stored padding back onto AData. Both
        /// stores are cleared afterwards, so a second call leaves AData alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetRotate(TDrawDataAdvanced AData)
        {
            if (_StoredRediuses != null)
            {
                AData.Radiuses = _StoredRediuses;
                AData.Decreases = _StoredDecrease;
            }
            _StoredRediuses = null;
            _StoredDecrease = Padding.Empty;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LoadTo(TExportOptions OE, TOLAPGridGeneric _OLAPGrid, TSkinType tSkinType)
        {
        }
    }
}
