/*
 * Holds four corner radii for a rounded rectangle. From them it derives a flag set of rounded
 * corners, a Padding form, and the largest radius along each side. Constructors take one radius
 * for all corners, four separate values, a Padding or another instance. Equality and hashing use
 * only the four radii.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WinForms.Common
{
	public class TRadiuses
	{
		private int FLeftBottom;

		private int FLeftTop;

		private int FRightBottom;

		private int FRightTop;

		private TCornersRound FCornersRound;

		[Description("Left bottom corner radius")]
		[DefaultValue(0)]
		public int LeftBottom
		{
			get
			{
				return FLeftBottom;
			}
			set
			{
				FLeftBottom = value;
			}
		}

		[Description("Left top corner radius")]
		[DefaultValue(0)]
		public int LeftTop
		{
			get
			{
				return FLeftTop;
			}
			set
			{
				FLeftTop = value;
			}
		}

		[DefaultValue(0)]
		[Description("Right bottom corner radius")]
		public int RightBottom
		{
			get
			{
				return FRightBottom;
			}
			set
			{
				FRightBottom = value;
			}
		}

		[Description("Right top corner radius")]
		[DefaultValue(0)]
		public int RightTop
		{
			get
			{
				return FRightTop;
			}
			set
			{
				FRightTop = value;
			}
		}

		public TRadiuses()
		{
			FCornersRound = TCornersRound.crNone;
		}

		public TRadiuses(int All)
		{
			FLeftTop = All;
			FLeftBottom = All;
			FRightTop = All;
			FRightBottom = All;
			FCornersRound = TCornersRound.crNone;
		}

		/// <summary>
		/// The argument order is left-bottom, left-top, right-bottom, right-top, which differs from
		/// the Padding order used below.
		/// </summary>
		public TRadiuses(int ALeftBottom, int ALeftUp, int ARightBottom, int ARightUp)
		{
			FLeftTop = ALeftUp;
			FLeftBottom = ALeftBottom;
			FRightTop = ARightUp;
			FRightBottom = ARightBottom;
			FCornersRound = TCornersRound.crNone;
		}

		/// <summary>
		/// Padding sides map to corners as Left to LeftBottom, Top to LeftTop, Right to RightTop
		/// and Bottom to RightBottom; AsPadding applies the same mapping back, so a round trip
		/// keeps all four values.
		/// </summary>
		public TRadiuses(Padding APadding)
		{
			FLeftBottom = APadding.Left;
			FLeftTop = APadding.Top;
			FRightTop = APadding.Right;
			FRightBottom = APadding.Bottom;
			FCornersRound = TCornersRound.crNone;
		}

		public TRadiuses(TRadiuses ARadiuses)
		{
			FLeftBottom = ARadiuses.FLeftBottom;
			FLeftTop = ARadiuses.FLeftTop;
			FRightTop = ARadiuses.FRightTop;
			FRightBottom = ARadiuses.FRightBottom;
			FCornersRound = TCornersRound.crNone;
		}

		/// <summary>
		/// Recomputed on every read from the current radii; only strictly positive radii set a
		/// flag, so LeftTop 4 with the others 0 or negative yields crLeftTop alone.
		/// </summary>
		internal TCornersRound CornersRound
		{
			get
			{
				FCornersRound = TCornersRound.crNone;
				if (LeftTop > 0)
				{
					FCornersRound |= TCornersRound.crLeftTop;
				}
				if (LeftBottom > 0)
				{
					FCornersRound |= TCornersRound.crLeftBottom;
				}
				if (RightBottom > 0)
				{
					FCornersRound |= TCornersRound.crRightBottom;
				}
				if (RightTop > 0)
				{
					FCornersRound |= TCornersRound.crRightTop;
				}
				return FCornersRound;
			}
		}

		internal Padding AsPadding
		{
			get
			{
				return new Padding(FLeftBottom, FLeftTop, FRightTop, FRightBottom);
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (GetType() != obj.GetType())
			{
				return false;
			}
			TRadiuses tRadiuses = (TRadiuses)obj;
			// object.Equals boxes the ints and compares them by value; CornersRound is not
			// compared because it is derived from the radii.
			if (!object.Equals(FLeftBottom, tRadiuses.FLeftBottom))
			{
				return false;
			}
			if (!object.Equals(FLeftTop, tRadiuses.FLeftTop))
			{
				return false;
			}
			if (!object.Equals(FRightBottom, tRadiuses.FRightBottom))
			{
				return false;
			}
			if (!object.Equals(FRightTop, tRadiuses.FRightTop))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each radius is XORed with its own salt of 16, 17, 18 or 19 and the results are XORed
		/// together; with all radii 0 this gives 16^17^18^19 = 0.
		/// </summary>
		public override int GetHashCode()
		{
			int salt = 16;
			int hash = salt++ ^ FLeftBottom;
			hash = hash ^ (salt++ ^ FLeftTop);
			hash = hash ^ (salt++ ^ FRightBottom);
			return hash ^ (salt++ ^ FRightTop);
		}

		/// <summary>
		/// Numbers are formatted with the current culture, so the text can vary with the locale.
		/// </summary>
		public override string ToString()
		{
			return "{LeftBottom=" + LeftBottom.ToString(CultureInfo.CurrentCulture) + ",LeftTop=" + LeftTop.ToString(CultureInfo.CurrentCulture) + ",RightBottom=" + RightBottom.ToString(CultureInfo.CurrentCulture) + ",RightTop=" + RightTop.ToString(CultureInfo.CurrentCulture) + "}";
		}

		/// <summary>
		/// Each Max property gives the larger radius of the two corners on one side; for example,
		/// LeftBottom 3 and LeftTop 7 give MaxLeft 7.
		/// </summary>
		internal int MaxLeft
		{
			get
			{
				return Math.Max(LeftBottom, LeftTop);
			}
		}

		internal int MaxTop
		{
			get
			{
				return Math.Max(RightTop, LeftTop);
			}
		}

		internal int MaxRight
		{
			get
			{
				return Math.Max(RightTop, RightBottom);
			}
		}

		internal int MaxBottom
		{
			get
			{
				return Math.Max(LeftBottom, RightBottom);
			}
		}
	}
}
