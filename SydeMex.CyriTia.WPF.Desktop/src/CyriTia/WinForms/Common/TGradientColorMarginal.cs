/*
 * Describes a gradient colour blend that also has a width and a point offset, with the width kept
 * either in pixels or as a percentage. It turns its colours and positions into GDI+ ColorBlend
 * objects, either as stored or mirrored end to end. It also copies and compares these settings and
 * reads and writes them as XML. WriteXml and the main branch of ReadXml share one fixed element
 * order, so the two must change together.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SydeMex.CyriTia.WPF;
using SydeMex.Common;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WinForms.Common
{
	public class TGradientColorMarginal : TGradientColor, IXmlSerializable
	{
		/// <summary>
		/// Backing store for Offset; Assign copies it and WriteXml stores it as two ints, X then Y.
		/// </summary>
		private Point _shift;

		private TWidthUnit _WidthUnit;

		private int _absGradientWidth;

		/// <summary>
		/// Holds WidthPercent on a 0 to 100 scale; PerGradientWidth reads and writes it as a
		/// fraction.
		/// </summary>
		private float _perGradientWidth;

		[Browsable(false)]
		public override bool IsEmpty
		{
			get
			{
				if (base.IsEmpty)
				{
					return true;
				}
				// Both widths are checked whatever WidthUnit says, so a percent-unit gradient with
				// WidthPercent 0 but WidthPixel 10 is not empty.
				if (WidthPercent == 0f && WidthPixel == 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Null counts as empty, so a gradient that may be missing can be tested in one call.
		/// </summary>
		public static bool IsNullOrEmpty(TGradientColorMarginal tgcp)
		{
			if (tgcp == null || tgcp.IsEmpty)
			{
				return true;
			}
			return false;
		}

		public Point Offset
		{
			get
			{
				return _shift;
			}
			set
			{
				_shift = value;
			}
		}

		/// <summary>
		/// True maps to Pixel and false to Percent; on read, any unit other than Pixel gives false.
		/// </summary>
		internal bool Absolute
		{
			get
			{
				return WidthUnit == TWidthUnit.Pixel;
			}
			set
			{
				if (value)
				{
					WidthUnit = TWidthUnit.Pixel;
				}
				else
				{
					WidthUnit = TWidthUnit.Percent;
				}
			}
		}

		public TWidthUnit WidthUnit
		{
			get
			{
				return _WidthUnit;
			}
			set
			{
				_WidthUnit = value;
			}
		}

		/// <summary>
		/// Fraction view of WidthPercent: setting 0.25 stores 25, and reading then gives 25 / 100 =
		/// 0.25.
		/// </summary>
		internal float PerGradientWidth
		{
			get
			{
				return WidthPercent / 100f;
			}
			set
			{
				WidthPercent = value * 100f;
			}
		}

		public int WidthPixel
		{
			get
			{
				return _absGradientWidth;
			}
			set
			{
				_absGradientWidth = value;
			}
		}

		public float WidthPercent
		{
			get
			{
				return _perGradientWidth;
			}
			set
			{
				_perGradientWidth = value;
			}
		}

		/// <summary>
		/// Builds a new instance on each read, with two default colours at positions 0 and 1; the
		/// literal 0 is an int, so the pixel constructor runs, giving Pixel unit, width 0 and
		/// therefore IsEmpty true.
		/// </summary>
		internal static TGradientColorMarginal Empty
		{
			get
			{
				Color[] colors = new Color[2];
				float[] positions = new float[2]
				{
					0f,
					1f
				};
				return new TGradientColorMarginal(colors, positions, 0);
			}
		}

		public TGradientColorMarginal()
		{
			WidthUnit = TWidthUnit.Pixel;
			_perGradientWidth = 0f;
			_absGradientWidth = 0;
		}

		public TGradientColorMarginal(params Color[] colors) : base(colors)
		{
			WidthUnit = TWidthUnit.Pixel;
		}

		public static void CreatePixelGradient()
		{
		}

		/// <summary>
		/// part is a fraction that goes through PerGradientWidth, so 0.3 becomes WidthPercent 30.
		/// </summary>
		public TGradientColorMarginal(Color[] colors, float[] positions, float part) : base(colors, positions)
		{
			WidthUnit = TWidthUnit.Percent;
			PerGradientWidth = part;
		}

		public TGradientColorMarginal(Color[] colors, float[] positions, int pixel) : base(colors, positions)
		{
			WidthUnit = TWidthUnit.Pixel;
			WidthPixel = pixel;
		}

		internal ColorBlend AssignToLinearColorBlend()
		{
			return new ColorBlend
			{
				Colors = Data,
				Positions = Positions
			};
		}

		/// <summary>
		/// Fills a ColorBlend the caller supplies instead of creating a new one.
		/// </summary>
		internal void AssignToPathColorBlend(ColorBlend ACB)
		{
			ACB.Colors = Data;
			ACB.Positions = Positions;
		}

		/// <summary>
		/// Reverses the colour order and mirrors each position about 1: colours A, B, C at 0, 0.2,
		/// 1 become C, B, A at 0, 0.8, 1, so positions stay ascending.
		/// </summary>
		internal void AssignToPathColorBlendInvert(ColorBlend ACB)
		{
			// Both arrays are sized from Data, so Positions must hold at least as many entries as
			// Data.
			ACB.Colors = new Color[Data.Length];
			ACB.Positions = new float[Data.Length];
			Color[] data = Data;
			float[] positions = Positions;
			for (int i = 0; i < ACB.Colors.Length; i++)
			{
				ACB.Colors[i] = data[data.Length - 1 - i];
				ACB.Positions[i] = 1f - positions[data.Length - 1 - i];
			}
		}

		/// <summary>
		/// The base part is always copied; width, unit and offset are copied only from another
		/// TGradientColorMarginal.
		/// </summary>
		public override void Assign(object Arg)
		{
			base.Assign(Arg);
			if (Arg is TGradientColorMarginal)
			{
				TGradientColorMarginal tGradientColorMarginal = Arg as TGradientColorMarginal;
				WidthPixel = tGradientColorMarginal.WidthPixel;
				WidthPercent = tGradientColorMarginal.WidthPercent;
				WidthUnit = tGradientColorMarginal.WidthUnit;
				Offset = tGradientColorMarginal.Offset;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Requires the exact same runtime type and does not compare Offset; when this instance's
		/// Data or Positions is null, the other's matching array is not examined.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			TGradientColorMarginal tGradientColorMarginal = (TGradientColorMarginal)obj;
			if (Data != null)
			{
				if (tGradientColorMarginal.Data == null || tGradientColorMarginal.Data.Length != Data.Length)
				{
					return false;
				}
				for (int i = 0; i < Data.Length; i++)
				{
					if (!TCommon.ColorEquals(Data[i], tGradientColorMarginal.Data[i]))
					{
						return false;
					}
				}
			}
			if (Positions != null)
			{
				if (tGradientColorMarginal.Positions == null || tGradientColorMarginal.Positions.Length != Positions.Length)
				{
					return false;
				}
				for (int j = 0; j < Positions.Length; j++)
				{
					// Positions are compared as exact floats with no tolerance.
					if (Positions[j] != tGradientColorMarginal.Positions[j])
					{
						return false;
					}
				}
			}
			if (WidthPercent != tGradientColorMarginal.WidthPercent)
			{
				return false;
			}
			if (WidthPixel != tGradientColorMarginal.WidthPixel)
			{
				return false;
			}
			if (WidthUnit != tGradientColorMarginal.WidthUnit)
			{
				return false;
			}
			return true;
		}

		internal int Count
		{
			get
			{
				return Data.Length;
			}
		}

		XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			XmlSerializer xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(TxmlColor));
			XmlSerializer stringSerializer = TxmlSerializator.GetXmlSerializer(typeof(string));
			// An empty element leaves every field as it was.
			if (reader.IsEmptyElement)
			{
				return;
			}
			// An optional TGradientColor wrapper element is consumed here and closed at the end.
			bool hasWrapper = reader.Name == "TGradientColor";
			if (hasWrapper)
			{
				reader.ReadStartElement();
			}
			List<Color> colors = new List<Color>();
			reader.ReadStartElement("name");
			_Name = (string)stringSerializer.Deserialize(reader);
			reader.ReadEndElement();
			// ArrayOfTxmlColor is the root name XmlSerializer writes for a List of TxmlColor, so
			// it marks the layout WriteXml produces; the values after it are read in that same
			// order.
			if (reader.Name == "ArrayOfTxmlColor")
			{
				xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(List<TxmlColor>));
				List<TxmlColor> xmlColors = (List<TxmlColor>)xmlSerializer.Deserialize(reader);
				Data = new Color[xmlColors.Count];
				for (int i = 0; i < xmlColors.Count; i++)
				{
					Data[i] = xmlColors[i].GetBack();
				}
				xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(List<float>));
				List<float> positions = (List<float>)xmlSerializer.Deserialize(reader);
				Positions = positions.ToArray();
				xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(int));
				int x = (int)xmlSerializer.Deserialize(reader);
				int y = (int)xmlSerializer.Deserialize(reader);
				Offset = new Point(x, y);
				WidthPixel = (int)xmlSerializer.Deserialize(reader);
				xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(float));
				WidthPercent = (float)xmlSerializer.Deserialize(reader);
				xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(TWidthUnit));
				WidthUnit = (TWidthUnit)xmlSerializer.Deserialize(reader);
			}
			else
			{
				// Otherwise the content is read as a run of color elements up to the parent's end
				// tag; only the colours are set, and positions, widths, unit and offset keep their
				// current values.
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.ReadStartElement("color");
					TxmlColor txmlColor = (TxmlColor)xmlSerializer.Deserialize(reader);
					reader.ReadEndElement();
					colors.Add(txmlColor.GetBack());
					// MoveToContent skips whitespace so that the loop test sees the next element
					// or the end tag.
					reader.MoveToContent();
				}
				Data = colors.ToArray();
			}
			if (hasWrapper)
			{
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Writes no wrapper of its own, so the caller's element encloses it; the order is name,
		/// colours, positions, X, Y, WidthPixel, WidthPercent, WidthUnit.
		/// </summary>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			XmlSerializer xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(TxmlColor));
			XmlSerializer stringSerializer = TxmlSerializator.GetXmlSerializer(typeof(string));
			writer.WriteStartElement("name");
			stringSerializer.Serialize(writer, _Name);
			writer.WriteEndElement();
			List<TxmlColor> xmlColors = new List<TxmlColor>();
			List<float> positions = new List<float>();
			Color[] data = Data;
			foreach (Color value in data)
			{
				xmlColors.Add(new TxmlColor(value));
			}
			xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(List<TxmlColor>));
			xmlSerializer.Serialize(writer, xmlColors);
			positions.AddRange(Positions);
			xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(List<float>));
			xmlSerializer.Serialize(writer, positions);
			xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(int));
			xmlSerializer.Serialize(writer, Offset.X);
			xmlSerializer.Serialize(writer, Offset.Y);
			xmlSerializer.Serialize(writer, WidthPixel);
			xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(float));
			xmlSerializer.Serialize(writer, WidthPercent);
			xmlSerializer = TxmlSerializator.GetXmlSerializer(typeof(TWidthUnit));
			xmlSerializer.Serialize(writer, WidthUnit);
		}
	}
}
