/*
 * Helpers for WinForms and GDI+ drawing code: conversions between System.Drawing and
 * System.Windows point, rectangle and size types, rectangle arithmetic, colour tests, bit-flag
 * tests and rotation of a StringFormat. Bitmaps come from the embedded resource table through a
 * ResourceManager that each class's static constructor creates once. TCommon.GetResBitmap with an
 * explicit manager does the loading and checking, and TCommonWF only passes its own manager into
 * it. Apart from those two managers the methods share no state and depend only on their arguments.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.Reflection;
using System.Resources;
using System.Data.Common;
using System.Linq;

namespace SydeMex.CyriTia.WinForms.Common
{
	internal static class TCommon
	{
		/// <summary>
		/// Shared by the one-argument GetResBitmap; it is created once, when TCommon is first
		/// touched, and is never replaced.
		/// </summary>
		static ResourceManager rmCommon;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static TCommon()
		{
			rmCommon = new ResourceManager("SydeMex.CyriTia.WPF.Desktop.Properties.Resources", typeof(TCommon).Assembly);
		}

		// ***** Technical functions *****

		/// <summary>
		/// Converts the System.Drawing.Point to the System.Windows.Point.
		/// </summary>
		/// <param name="point">The point to convert.</param>
		/// <returns>The result of conversion.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static System.Windows.Point ToPoint(this Point point)
		{
			return new System.Windows.Point(point.X, point.Y);
		} // ToPoint

		/// <summary>
		/// Converts the System.Window.Point to the System.Drawing.Point
		/// </summary>
		/// <param name="point">The point to convert.</param>
		/// <returns>The result of conversion.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Point ToPoint(this System.Windows.Point point)
		{
			// Casting to int truncates toward zero rather than rounding, so (2.7, -1.5) becomes
			// (2, -1), unlike ToRectangle below, which rounds.
			return new Point((int)point.X, (int)point.Y);
		} // ToPoint

		/// <summary>
		/// Converts the System.Drawing.Rectangle to the System.Window.Rect.
		/// </summary>
		/// <param name="rect">The rectangle to convert.</param>
		/// <returns>The result of conversion.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static System.Windows.Rect ToRect(this Rectangle rect)
		{
			return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
		} // ToRect

		/// <summary>
		/// Converts the System.Window.Rect to the System.Drawing.Rectangle.
		/// </summary>
		/// <param name="rect">The rectangle to convert.</param>
		/// <returns>The result of conversion.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Rectangle ToRect(this System.Windows.Rect rect)
		{
			// Each component is truncated separately, so X 0.6 with Width 0.6 (right edge 1.2)
			// becomes X 0 with Width 0, not a one-pixel rectangle.
			return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
		} // ToRect

		/// <summary>
		/// Converts the System.Drawing.Size to the System.Windows.Size.
		/// </summary>
		/// <param name="size">The size to convert.</param>
		/// <returns>The result of conversion.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static System.Windows.Size ToSize(this Size size)
		{
			return new System.Windows.Size(size.Width, size.Height);
		} // ToSize

		/// <summary>
		/// Converts the System.Window.Size to the System.Drawing.Size
		/// </summary>
		/// <param name="size">The size to convert.</param>
		/// <returns>The result of conversion.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Size ToSize(this System.Windows.Size size)
		{
			return new Size((int)size.Width, (int)size.Height);
		} // ToSize

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsEmpty(Color AColor)
		{
			if (AColor.IsEmpty)
				return true;
			if (AColor == Color.Empty)
				return true;
			// An alpha of zero also counts as empty, so Color.Transparent or any fully transparent
			// ARGB value is treated like no colour at all.
			if (AColor.A == 0) 
				return true;

			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Rectangle RectangleLTRB( int l, int t, int r, int b )
		{
			// Edges are turned into width and height without any normalising: (10, 20, 50, 80)
			// gives width 40 and height 60, and r < l gives a negative width.
			Rectangle Result = new Rectangle( l, t, r - l, b - t );
			return Result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Image GetResBitmap( string ResourceName )
		{
			return TCommon.GetResBitmap(rmCommon, ResourceName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Image GetResBitmap( ResourceManager AResourceManager, string ResourceName )
		{
			// GetObject returns null for an unknown name; a resource that is not a Bitmap fails
			// this cast with InvalidCastException before the null check below.
			Bitmap Result = (Bitmap)AResourceManager.GetObject( ResourceName );
			if ( (Result != null) && ( Result.Width != 0 ) && ( Result.Height != 0 ) )
			{
				// The bitmap is changed in place and then returned; a null or zero-sized result
				// instead falls through to the exception.
				Result.MakeTransparent();
				return Result;
			}
			// Raised both for a missing name and for an image with zero width or height.
			throw new Exception("The resource \"" + ResourceName + "\" isn't found!");
		} // GetResBitmap

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void RestrictDouble( ref double AVar, double MinX, double MaxX )
		{
			// Clamps in place. With MinX 0 and MaxX 1, 1.5 becomes 1 and -2 becomes 0. If MinX >
			// MaxX, a low value is set to MinX even though that exceeds MaxX.
			if ( AVar < MinX )
				AVar = MinX;
			else if ( AVar > MaxX )
				AVar = MaxX;
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static RectangleF RectDecrease( RectangleF r, Padding APad )
		{
			// Horizontal is Left + Right and Vertical is Top + Bottom, so (0, 0, 100, 50) with
			// padding 5 on every side gives (5, 5, 90, 40). Large padding can make the size
			// negative.
			return new RectangleF( r.Left + APad.Left, r.Top + APad.Top, r.Width - APad.Horizontal, r.Height - APad.Vertical );
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Rectangle RectDecrease( Rectangle r, Padding APad )
		{
			// Works through the edges instead: right 100 - 5 = 95 and left 5 give width 90, the
			// same result as the float overload.
			r = RectangleLTRB( r.Left + APad.Left, r.Top + APad.Top, r.Right - APad.Right, r.Bottom - APad.Bottom );
			return r;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static SizeF Invert(SizeF size)
		{
			return new SizeF(size.Height, size.Width);
		} // Invert

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Size Invert(Size size)
		{
			return new Size(size.Height, size.Width);
		} // Invert

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Drawing.StringAlignment Invert(StringAlignment Align)
		{
			// Mirrors alignment along one axis: Near and Far swap, and Center maps to itself.
			switch (Align)
			{
				case StringAlignment.Far: return StringAlignment.Near;
				case StringAlignment.Near: return StringAlignment.Far;
				default: return StringAlignment.Center;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static StringFormat Rotate(StringFormat sf, TTextDirection ADirection)
		{
			// Cloning leaves the caller's StringFormat untouched; the returned clone is a new
			// disposable object that the caller owns.
			StringFormat sfnew = (StringFormat)sf.Clone();
			switch ( ADirection )
			{
				// Vertical text: the old line (cross-axis) alignment becomes the alignment along
				// the text.
				case TTextDirection.ToBottom:
					sfnew.FormatFlags |= StringFormatFlags.DirectionVertical;
					sfnew.Alignment = sf.LineAlignment;
					break;
				// Clears the vertical flag and mirrors the old line alignment, so Near becomes
				// Far.
				case TTextDirection.ToTop:
					sfnew.FormatFlags &= ~StringFormatFlags.DirectionVertical;
					sfnew.Alignment = Invert(sf.LineAlignment);
					break;
			}
			// Runs for every direction, including ones the switch does not match. With Alignment
			// Near and LineAlignment Far, ToBottom yields Alignment Far and LineAlignment Near.
			sfnew.LineAlignment = sf.Alignment;
			return sfnew;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool PresentParam(object AllData, object AParam, bool ANotZero)
		{
			// Convert.ToInt32 accepts boxed enum flag values as well as numbers; a value outside
			// the int range throws OverflowException.
			int i1 = System.Convert.ToInt32(AllData);
			int i2 = System.Convert.ToInt32(AParam);

			return PresentParam(i1, i2, ANotZero);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool PresentParam(object AllData, object AParam)
		{
			return PresentParam(AllData, AParam, false);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool PresentParam(int AllData, int AParam, bool ANotZero)
		{
			// True only when every bit of AParam is set in AllData. With AllData 0b0110, AParam
			// 0b0100 gives true, 0b0101 gives false, and 0 always gives false.
			return ((AllData & AParam) == AParam) && (AParam != 0);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool Invalide(Size size)
		{
			// Only zero is rejected; a negative width or height counts as valid.
			return size.Width == 0 || size.Height == 0;
		} // Invalide

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static PointF CenterPoint(RectangleF r)
		{
			return new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);

		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Point CenterPoint(Rectangle r)
		{
			// Integer division truncates, so a rectangle at X 0 with width 5 has its centre X at
			// 2.
			return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Rectangle ToRectangle(RectangleF rect)
		{
			// Convert.ToInt32(float) rounds to nearest with ties to even, so 2.5 becomes 2 and 3.5
			// becomes 4, each component separately.
			return new Rectangle(
				Convert.ToInt32(rect.X),
				Convert.ToInt32(rect.Y),
				Convert.ToInt32(rect.Width),
				Convert.ToInt32(rect.Height)
				);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ColorEquals(Color c1, Color c2)
		{
			// Compares only the ARGB value, so Color.Red equals Color.FromArgb(255, 0, 0) here,
			// while Color.Equals in ColorArrayEQ also compares names and treats them as different.
			return c1.ToArgb() == c2.ToArgb();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool ColorArrayEQ(Color[] a1, Color[] a2)
		{
			// Two null arrays are equal; exactly one null makes them different.
			if (a1 == null && a2 == null)
				return true;
			if (a1 == null || a2 == null)
				return false;
			if (a1.Length != a2.Length)
				return false;
			for (int i = 0; i < a1.Length; i++)
				if (!Color.Equals(a1[i], a2[i]))
					return false;

			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int Hash(Color AColor)
		{
			// Agrees with ColorEquals: colours with the same ARGB value give the same hash.
			return AColor.ToArgb();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool InLine(int AValue, int AMin, int AMax)
		{
			// Both bounds are inclusive, so InLine(5, 5, 10) is true.
			return (AValue >= AMin) && (AValue <= AMax);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool InLine(double AValue, double AMin, double AMax)
		{
			return (AValue >= AMin) && (AValue <= AMax);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ComparerStringAlignment(StringAlignment s1, StringAlignment s2)
		{
			return s1 == s2;
		} // ComparerStringAlignment

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static float Distance(PointF p1, PointF p2)
		{
			return (float)Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		} // Distance

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int Distance(Point p1, Point p2)
		{
			// The root is truncated: (0,0) to (3,4) gives 5, but (0,0) to (1,1) gives 1, not 1.41.
			return (int)Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		} // Distance

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Color ColorBrightDown(Color AColor, int ABright)
		{
			// ABright is a percentage from 0 to 100; any other value returns the colour unchanged.
			if (ABright > 100 || ABright < 0)
				return AColor;

			int r = AColor.R;
			int g = AColor.G;
			int b = AColor.B;

			// Scales each channel by the percentage and keeps alpha: 50 applied to (200, 100, 0)
			// gives (100, 50, 0), and 0 gives black.
			r = Math.Min(255, (int) (r * (ABright / 100.0)));
			g = Math.Min(255, (int)(g * (ABright / 100.0)));
			b = Math.Min(255, (int)(b * (ABright / 100.0))); 

			return Color.FromArgb(AColor.A, r, g, b);
		}
	} // TCommon

	internal class TCommonWF
	{
		/// <summary>
		/// TCommonWF's own manager for the same resource base name, set once in the static
		/// constructor below.
		/// </summary>
		static ResourceManager rm;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static TCommonWF()
		{
			Type t = typeof(TCommonWF);
			// Resolves TCommonWF again through its full name to reach its assembly, the assembly
			// that holds the resource table.
			rm = new ResourceManager("SydeMex.CyriTia.WPF.Desktop.Properties.Resources", System.Type.GetType(t.ToString()).Assembly);
		}

		// ***** Technical functions *****

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Image GetResBitmap(string ResourceName)
		{
			// Delegates to TCommon, so the null check, the zero-size check, the transparency step
			// and the exception are all the same.
			return TCommon.GetResBitmap(rm, ResourceName);
		} // GetResBitmap
	} // TCommonWF
}
