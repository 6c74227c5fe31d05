/*
 * XML form of TLines3D in which each color array becomes a TxmlColor array: A holds the All colors
 * and L, T, R, B the four sides. GetBack rebuilds from All when A is present and otherwise from
 * the four sides.
 */
using System.Linq;
using System.Xml.Serialization;

namespace SydeMex.Common
{
	public class TxmlLines3D : TxmlWrapper<SydeMex.CyriTia.WPF.Export.TLines3D>
	{
		public TxmlColor[] A;
		public TxmlColor[] L;
		public TxmlColor[] T;
		public TxmlColor[] R;
		public TxmlColor[] B;

		public TxmlLines3D()
		{
		}

		public TxmlLines3D(SydeMex.CyriTia.WPF.Export.TLines3D AData)
		{
			// A null TLines3D leaves every array null; GetBack then passes four nulls to the side
			// constructor.
			if (AData == null)
				return;
			A = ConvertTo(AData.All);
			B = ConvertTo(AData.Bottom);
			L = ConvertTo(AData.Left);
			R = ConvertTo(AData.Right);
			T = ConvertTo(AData.Top);
		}

		public override SydeMex.CyriTia.WPF.Export.TLines3D GetBack()
		{
			if (A == null)
				return new SydeMex.CyriTia.WPF.Export.TLines3D(ConvertTo(L), ConvertTo(T), ConvertTo(R), ConvertTo(B));
			else
				return new SydeMex.CyriTia.WPF.Export.TLines3D(ConvertTo(A));
		}

		/// <summary>
		/// Null and empty arrays both map to null, so an empty All array round-trips as missing and
		/// GetBack then falls back to the side arrays.
		/// </summary>
		internal static TxmlColor[] ConvertTo(System.Drawing.Color[] colors)
		{
			if (colors == null)
				return null;
			if (colors.Length == 0)
				return null;
			TxmlColor[] s = new TxmlColor[colors.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				s[i] = new TxmlColor(colors[i]);
			}
			return s;
		}

		internal static System.Drawing.Color[] ConvertTo(TxmlColor[] colors)
		{
			if (colors == null)
				return null;
			if (colors.Length == 0)
				return null;
			System.Drawing.Color[] s = new System.Drawing.Color[colors.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				s[i] = colors[i].GetBack();
			}
			return s;
		}
	}
}
