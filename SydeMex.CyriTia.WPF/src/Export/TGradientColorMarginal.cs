/*
 * Stores a gradient with a width measured in pixels or percent, a unit for that width and an
 * offset, and turns its colors and positions into GDI+ ColorBlend objects, including a mirrored
 * copy for path gradients. Equality compares colors, positions, both widths and the unit. XML
 * serialization writes the name, colors, positions, offset X and Y, pixel width, percent width and
 * unit in a fixed order. ReadXml reads that same order back, or a plain sequence of color elements
 * that sets only the colors.
 */
namespace SydeMex.CyriTia.WPF.Export {
  using SydeMex.Common;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Xml;
  using System.Xml.Schema;
  using System.Xml.Serialization;
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class TGradientColorMarginal : TGradientColor, IXmlSerializable {
    [Browsable(false)]
    public override bool IsEmpty {
      get {
        // An empty base gradient makes this one empty whatever its width.
        if (base.IsEmpty) {
          return true;
        }

        // Both widths are checked whatever WidthUnit says, so a Percent gradient with WidthPercent
        // 0 but WidthPixel 5 is not empty.
        if ((WidthPercent == 0.0F) && (WidthPixel == 0)) {
          return true;
        }

        return false;
      }
    }

    public static bool IsNullOrEmpty(TGradientColorMarginal tgcp) {
      if ((tgcp == null) || tgcp.IsEmpty) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Marked XmlIgnore, yet WriteXml and ReadXml handle it by hand as two ints, X then Y.
    /// </summary>
    Point _shift;
    [XmlIgnore]
    [Description("The offset of the gradient in relation to the center.")]
    public Point Offset {
      get {
        return _shift;
      }

      set {
        _shift = value;
      }
    }

    #region Размер градиента

    [Obsolete("Use WidthUnit property !!!")]
    [Browsable(false)]
    [XmlIgnore]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal bool Absolute {
      get {
        return WidthUnit == TWidthUnit.Pixel;
      }

      set {
        if (value) {
          WidthUnit = TWidthUnit.Pixel;
        } else {
          WidthUnit = TWidthUnit.Percent;
        }
      }
    }

    TWidthUnit _WidthUnit;
    [DefaultValue(TWidthUnit.Pixel)]
    [Browsable(true)]
    [Category("Appearance")]
    [Description("The unit measure of the gradient's width")]
    [TypeConverter(typeof(TEnumTypeConverter))]
    public TWidthUnit WidthUnit {
      get {
        return _WidthUnit;
      }

      set {
        _WidthUnit = value;
      }
    }

    [XmlIgnore]
    internal float PerGradientWidth {
      get {
        return WidthPercent / 100.0F;
      }

      set {
        WidthPercent = value * 100.0F;
      }
    }

    int _absGradientWidth;
    [XmlIgnore]
    [Description("The gradient's width in pixels")]
    [DefaultValue(0)]
    public int WidthPixel {
      get {
        return _absGradientWidth;
      }

      set {
        _absGradientWidth = value;
      }
    }

    float _perGradientWidth;
    [XmlIgnore]
    [Description("The width of the gradient in per cent from the minimal size of the object the")]
    [DefaultValue(0.0F)]
    public float WidthPercent {
      get {
        return _perGradientWidth;
      }

      set {
        _perGradientWidth = value;
      }
    }

    #endregion

    /// <summary>
    /// Builds a new instance on every call. The literal 0 is an int, so the int overload is chosen,
    /// giving Pixel unit with WidthPixel 0, which IsEmpty reports as empty.
    /// </summary>
    internal static TGradientColorMarginal Empty {
      get {
        return new TGradientColorMarginal(new Color[] { Color.Empty, Color.Empty },
                                          new float[] { 0, 1 }, 0);
      }
    }

    static TGradientColorMarginal() {
    }

    /// <summary>
    /// Starts in Pixel unit with both widths zero, so a new instance is empty until a width is set.
    /// </summary>
    public TGradientColorMarginal() {
      WidthUnit = TWidthUnit.Pixel;
      _perGradientWidth = 0;
      _absGradientWidth = 0;
    }

    public TGradientColorMarginal(params Color[] colors)
        : base(colors) {
      WidthUnit = TWidthUnit.Pixel;
    }

    public static void CreatePixelGradient() {
    }

    /// <summary>
    /// part is a fraction, not a percentage: passing 0.3 stores WidthPercent 30 through
    /// PerGradientWidth.
    /// </summary>
    public TGradientColorMarginal(Color[] colors, float[] positions, float part) : base(colors, positions) {
      WidthUnit = TWidthUnit.Percent;
      PerGradientWidth = part;
    }

    public TGradientColorMarginal(Color[] colors, float[] positions, int pixel) : base(colors, positions) {
      WidthUnit = TWidthUnit.Pixel;
      WidthPixel = pixel;
    }

    /// <summary>
    /// Преобразование к линейному стилю.
    /// </summary>
    /// <returns>Объект LinearColorBlend</returns>
    internal ColorBlend AssignToLinearColorBlend() {
      return new ColorBlend { Colors = Data, Positions = Positions };
    }

    /// <summary>
    /// Преобразование к PathColorBlend
    /// </summary>
    /// <param name="ACB">Ссылка на PathColorBlend куда будет сохранен результат</param>
    internal void AssignToPathColorBlend(ColorBlend ACB) {
      ACB.Colors = Data;
      ACB.Positions = Positions;
    }

    /// <summary>
    /// Reverses the color order and mirrors each position as 1 minus the original. Colors A, B, C
    /// at 0, 0.3, 1 become C, B, A at 0, 0.7, 1. Positions must have at least as many entries as
    /// Data, because both arrays are indexed by the color count.
    /// </summary>
    internal void AssignToPathColorBlendInvert(ColorBlend ACB) {
      // LinearColorBlend такого не может, это основная фишка данной реализации
      ACB.Colors = new Color[this.Data.Length];
      ACB.Positions = new float[this.Data.Length];

      var colors = Data;
      var positions = Positions;

      for (int i = 0; i < ACB.Colors.Length; i++) {
        ACB.Colors[i] = colors[colors.Length - 1 - i];
        ACB.Positions[i] = 1 - positions[colors.Length - 1 - i];
      }
    }

    /// <summary>
    /// The width fields and Offset are copied only when Arg is a TGradientColorMarginal; any other
    /// argument gets just the base assignment.
    /// </summary>
    public override void Assign(object Arg) {
      base.Assign(Arg);
      var aGradientMarginal = Arg as TGradientColorMarginal;
      if (aGradientMarginal != null) {
        WidthPixel = aGradientMarginal.WidthPixel;
        WidthPercent = aGradientMarginal.WidthPercent;
        WidthUnit = aGradientMarginal.WidthUnit;
        Offset = aGradientMarginal.Offset;
      }
    }

    /// <summary>
    /// Uses only the base hash, so gradients that differ only in width, unit or offset still share
    /// a hash code.
    /// </summary>
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    /// <summary>
    /// Equality needs the exact runtime type. Colors are compared with TCommon.ColorEquals and
    /// positions with exact float equality. Offset is not part of the comparison.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj == null) {
        return false;
      }

      if (obj.GetType() != GetType()) {
        return false;
      }

      var aSource = (TGradientColorMarginal)obj;

      if (Data != null) {
        if (aSource.Data == null || aSource.Data.Length != Data.Length) {
          return false;
        }

        for (int i = 0; i < Data.Length; i++) {
          if (!TCommon.ColorEquals(Data[i], aSource.Data[i])) {
            return false;
          }
        }
      }

      if (Positions != null) {
        if (aSource.Positions == null || aSource.Positions.Length != Positions.Length) {
          return false;
        }

        for (int i = 0; i < Positions.Length; i++) {
          if (Positions[i] != aSource.Positions[i]) {
            return false;
          }
        }
      }

      if (WidthPercent != aSource.WidthPercent) {
        return false;
      }

      if (WidthPixel != aSource.WidthPixel) {
        return false;
      }

      if (WidthUnit != aSource.WidthUnit) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// The number of colors, read from Data.
    /// </summary>
    internal int Count {
      get {
        return Data.Length;
      }
    }

    #region IXmlSerializable
    System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() {
      return null;
    }

    /// <summary>
    /// An empty element returns at once and leaves every field unchanged. An optional
    /// TGradientColor wrapper is consumed at both ends. After the name element, the next element
    /// chooses the layout: an ArrayOfTxmlColor means the full layout that WriteXml produces;
    /// anything else is read as repeated color elements.
    /// </summary>
    void IXmlSerializable.ReadXml(XmlReader reader) {
      XmlSerializer serializator = TxmlSerializator.GetXmlSerializer(typeof(TxmlColor));
      XmlSerializer sstr = TxmlSerializator.GetXmlSerializer(typeof(string));
      bool isEmtpy = reader.IsEmptyElement;
      if (isEmtpy) {
        return;
      }

      string typeName = "TGradientColor";
      bool isTypeName = reader.Name == typeName;
      if (isTypeName) {
        reader.ReadStartElement();
      }

      var lc = new List<Color>();
      // читаем имя градиента
      reader.ReadStartElement("name");
      _Name = (string)sstr.Deserialize(reader);
      reader.ReadEndElement();
      // для обратной совместимости
      if (reader.Name == "ArrayOfTxmlColor") {
        // The values must come in the exact order WriteXml writes them: colors, positions, X, Y,
        // pixel width, percent width, unit.
        serializator = TxmlSerializator.GetXmlSerializer(typeof(List<TxmlColor>));
        var lcolor = (List<TxmlColor>)serializator.Deserialize(reader);
        Data = new Color[lcolor.Count];
        for (int i = 0; i < lcolor.Count; i++) {
          Data[i] = lcolor[i].GetBack();
        }

        serializator = TxmlSerializator.GetXmlSerializer(typeof(List<float>));
        var lpositions = (List<float>)serializator.Deserialize(reader);
        Positions = lpositions.ToArray();
        serializator = TxmlSerializator.GetXmlSerializer(typeof(int));
        // Both offset coordinates and the pixel width reuse the int serializer in turn, so
        // swapping these reads would mix up the values.
        var x = (int)serializator.Deserialize(reader);
        var y = (int)serializator.Deserialize(reader);
        Offset = new Point(x, y);
        WidthPixel = (int)serializator.Deserialize(reader);
        serializator = TxmlSerializator.GetXmlSerializer(typeof(float));
        WidthPercent = (float)serializator.Deserialize(reader);
        serializator = TxmlSerializator.GetXmlSerializer(typeof(TWidthUnit));
        WidthUnit = (TWidthUnit)serializator.Deserialize(reader);
      } else { // считываем палитру цветов
        // Stops at the enclosing end element. MoveToContent skips whitespace between colors so the
        // NodeType test sees the next real node.
        while (reader.NodeType != XmlNodeType.EndElement) {
          reader.ReadStartElement("color");
          var cl = (TxmlColor)serializator.Deserialize(reader);
          reader.ReadEndElement();
          lc.Add(cl.GetBack());
          reader.MoveToContent();
        }

        // Only the colors are replaced here; positions, widths, offset and unit keep whatever
        // values they had before.
        Data = lc.ToArray();
      }

      if (isTypeName) {
        reader.ReadEndElement();  // TGradientColor Reading
      }
    }

    /// <summary>
    /// Writes no wrapper element of its own; the XmlSerializer that calls this supplies the outer
    /// element. The order of the writes below is the contract that ReadXml's full-layout branch
    /// relies on.
    /// </summary>
    void IXmlSerializable.WriteXml(XmlWriter writer) {
      XmlSerializer serializator = TxmlSerializator.GetXmlSerializer(typeof(TxmlColor));
      XmlSerializer serializatorString = TxmlSerializator.GetXmlSerializer(typeof(string));
      // записываем название градиента
      writer.WriteStartElement("name");
      serializatorString.Serialize(writer, _Name);
      writer.WriteEndElement();
      List<TxmlColor> aColors = new List<TxmlColor>();
      List<float> aFloats = new List<float>();
      // Each color is wrapped in TxmlColor so it can be serialized; ReadXml turns it back with
      // GetBack.
      foreach (Color _color in Data) {
        aColors.Add(new TxmlColor(_color));
      }

      serializator = TxmlSerializator.GetXmlSerializer(typeof(List<TxmlColor>));
      serializator.Serialize(writer, aColors);
      // Positions are copied into a List<float> so that they serialize as ArrayOfFloat, the
      // element that follows the colors on reading.
      aFloats.AddRange(Positions);
      serializator = TxmlSerializator.GetXmlSerializer(typeof(List<float>));
      serializator.Serialize(writer, aFloats);
      serializator = TxmlSerializator.GetXmlSerializer(typeof(int));
      serializator.Serialize(writer, Offset.X); // 15. X
      serializator.Serialize(writer, Offset.Y); // 16. Y
      serializator.Serialize(writer, WidthPixel); // 17. Absolute width
      serializator = TxmlSerializator.GetXmlSerializer(typeof(float));
      serializator.Serialize(writer, WidthPercent); // 18. Per gradient width
      serializator = TxmlSerializator.GetXmlSerializer(typeof(TWidthUnit));
      serializator.Serialize(writer, WidthUnit); // 19. Absolute property
    }

    #endregion
  }
}
