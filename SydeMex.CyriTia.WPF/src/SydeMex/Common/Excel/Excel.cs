using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

using System.Xml;
using System.Globalization;

#if CLR200
using System.Windows.Forms;
#else
using System.Windows.Forms;
#endif

#if SILVERLIGHT
#else
using System.Drawing.Imaging;
#endif

namespace SydeMex.Common.Excel
{
  /// <summary>
  /// Стиль ячейки XML Excel
  /// </summary>
  public class ExcelStyle : ICloneable
  {
    private ExcelAlignment FAlignment = new ExcelAlignment();
    private ExcelBorders FBorders = new ExcelBorders();
    private ExcelFont FFont = new ExcelFont();
    private ExcelInterior FInterior = new ExcelInterior();
    private string FNumberFormat = "General";

    /// <summary>
    /// Клонирование объекта для создания нового стиля
    /// </summary>
    /// <returns>новый стиль</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public ExcelStyle Clone()
    {
      ExcelStyle res = new ExcelStyle();

      res.FAlignment = FAlignment.Clone();
      res.FBorders = FBorders.Clone();
      res.FFont = FFont.Clone();
      res.FInterior = FInterior.Clone();
      res.FNumberFormat = FNumberFormat;

      return res;
    }

    /// <summary>
    /// Сравнение двух стилей
    /// </summary>
    /// <param name="item">стиль с которым необходимо сравнить текущий</param>
    /// <returns>истина, если стили равны</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public bool IsEqual(ExcelStyle item)
    {
      return FAlignment.IsEqual(item.FAlignment) &&
        FBorders.IsEqual(item.FBorders) &&
        FFont.IsEqual(item.FFont) &&
        FInterior.IsEqual(item.FInterior) &&
        FNumberFormat == item.FNumberFormat;
    }

    /// <summary>
    /// Детали форматирования, для добавления в стиль
    /// </summary>
    public ExcelAlignment Alignment
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FAlignment; }
    }

    /// <summary>
    /// Детали форматирования, для добавления в стиль
    /// </summary>
    public ExcelBorders Borders
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FBorders; }
    }

    /// <summary>
    /// Детали форматирования, для добавления в стиль
    /// </summary>
    public ExcelFont Font
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FFont; }
    }

    /// <summary>
    /// Детали форматирования, для добавления в стиль
    /// </summary>
    public ExcelInterior Interior
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FInterior; }
    }


    /// <summary>
    /// Формат числа. По умолчанию "General".
    /// </summary>
    public string NumberFormat
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FNumberFormat; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FNumberFormat = value; }
    }

    /// <summary>
    /// Сохранить стиль в XMLElement
    /// </summary>
    /// <param name="node">элемент, в котором сохранится стиль</param>
    /// <param name="d">документ, к которому привязан этот элемент</param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public void FillXMLAttribute(XmlElement node, XmlDocument d)
    {
      XmlElement n;
      n = d.CreateElement("ss:Alignment", "urn:schemas-microsoft-com:office:spreadsheet");
      FAlignment.FillXMLAttribute(n);
      node.AppendChild(n);

      n = d.CreateElement("ss:Borders", "urn:schemas-microsoft-com:office:spreadsheet");
      FBorders.FillXMLAttribute(n, d);
      node.AppendChild(n);

      n = d.CreateElement("ss:Font", "urn:schemas-microsoft-com:office:spreadsheet");
      FFont.FillXMLAttribute(n);
      node.AppendChild(n);

      n = d.CreateElement("ss:Interior", "urn:schemas-microsoft-com:office:spreadsheet");
      FInterior.FillXMLAttribute(n);
      node.AppendChild(n);

      if ((FNumberFormat != "") && (FNumberFormat != null) && (FNumberFormat != ";") && (FNumberFormat != ";;"))
      {
        n = d.CreateElement("ss:NumberFormat", "urn:schemas-microsoft-com:office:spreadsheet");
        n.SetAttribute("Format", "urn:schemas-microsoft-com:office:spreadsheet", FNumberFormat);
        node.AppendChild(n);
      }
    }

    #region ICloneable Members

    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion
  }

  /// <summary>
  /// Работа со шрифтом для стиля в XML
  /// </summary>
  public class ExcelFont : ICloneable
  {
    private bool FBold;
    private string FColor = "";
    private string FFontName = string.Empty;
    private bool FItalic;
    private double FSize = 10;
    private bool FStrikeThrough;
    private XlUnderlineStyle FUnderline = XlUnderlineStyle.None;
    private int FCharSet;

    /// <summary>
    /// Клонирование
    /// </summary>
    /// <returns>копия объекта</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal ExcelFont Clone()
    {
      ExcelFont res = new ExcelFont();
      res.FBold = FBold;
      res.FCharSet = FCharSet;
      res.FColor = FColor;
      res.FFontName = FFontName;
      res.FItalic = FItalic;
      res.FSize = FSize;
      res.FStrikeThrough = FStrikeThrough;
      res.FUnderline = FUnderline;

      return res;
    }

    /// <summary>
    /// Сравнение со вторым объектом
    /// </summary>
    /// <param name="item">объект с которым будет производтиться сравннение</param>
    /// <returns>истина, если объекты равны</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal bool IsEqual(ExcelFont item)
    {
      return FBold == item.Bold &&
        FColor == item.Color &&
        FFontName == item.FontName &&
        FItalic == item.Italic &&
        FSize == item.Size &&
        FStrikeThrough == item.StrikeThrough &&
        FUnderline == item.Underline &&
        FCharSet == item.CharSet;
    }

    /// <summary>
    /// Жирный шрифт
    /// </summary>
    public bool Bold
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FBold; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FBold = value; }
    }


    /// <summary>
    /// цвет шрифта
    /// </summary>
    public string Color
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FColor; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FColor = value; }
    }

    /// <summary>
    /// Shrift
    /// </summary>
    public string FontName
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FFontName; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FFontName = value; }
    }

    /// <summary>
    ///Курсивный шрифт
    /// </summary>
    public bool Italic
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FItalic; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FItalic = value; }
    }

    /// <summary>
    /// Высота шрифта
    /// </summary>
    public double Size
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FSize; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FSize = value; }
    }

    /// <summary>
    /// Перечеркнут ли шрифт
    /// </summary>
    public bool StrikeThrough
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FStrikeThrough; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FStrikeThrough = value; }
    }

    /// <summary>
    /// Подчёркивания шрифта
    /// </summary>
    public XlUnderlineStyle Underline
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FUnderline; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FUnderline = value; }
    }

    /// <summary>
    /// Кодировка 
    /// </summary>
    public int CharSet
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FCharSet; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FCharSet = value; }
    }

    /// <summary>
    /// запись свойст шрифта в XMLElement
    /// </summary>
    /// <param name="node">элемент ,в где нужно сохранить переменные </param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void FillXMLAttribute(XmlElement node)
    {
      node.SetAttribute("Bold", "urn:schemas-microsoft-com:office:spreadsheet", FBold ? "1" : "0");

      if (FColor != "") node.SetAttribute("Color", "urn:schemas-microsoft-com:office:spreadsheet", FColor);
      if (!String.IsNullOrEmpty(FFontName)) node.SetAttribute("FontName", "urn:schemas-microsoft-com:office:spreadsheet", FFontName);

      node.SetAttribute("Italic", "urn:schemas-microsoft-com:office:spreadsheet", FItalic ? "1" : "0");
      node.SetAttribute("Size", "urn:schemas-microsoft-com:office:spreadsheet", FSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
      node.SetAttribute("StrikeThrough", "urn:schemas-microsoft-com:office:spreadsheet", FStrikeThrough ? "1" : "0");

      String n = "";
      switch (FUnderline)
      {
        case XlUnderlineStyle.Double:
          n = "Double";
          break;
        case XlUnderlineStyle.DoubleAccounting:
          n = "DoubleAccounting";
          break;
        case XlUnderlineStyle.Single:
          n = "Single";
          break;
        case XlUnderlineStyle.SingleAccounting:
          n = "SingleAccounting";
          break;
        default:
          n = "None";
          break;
      }

      node.SetAttribute("Underline", "urn:schemas-microsoft-com:office:spreadsheet", n);
      node.SetAttribute("CharSet", "urn:schemas-microsoft-com:office:excel", FCharSet.ToString());
    }



    #region ICloneable Members
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion
  }

  /// <summary>
  /// Настройка отступов для стиля в XML
  /// </summary>
  public class ExcelAlignment : ICloneable
  {
    private XlHAlign FHorizontal = XlHAlign.Automatic;
    private int FIndent;
    private XlVAlign FVertical;
    private bool FVerticalText;
    private bool FWrapText;

    /// <summary>
    /// Клонирование
    /// </summary>
    /// <returns>копия объекта</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal ExcelAlignment Clone()
    {
      ExcelAlignment res = new ExcelAlignment();
      res.Horizontal = FHorizontal;
      res.Indent = FIndent;
      res.Vertical = FVertical;
      res.VerticalText = FVerticalText;
      res.WrapText = FWrapText;

      return res;
    }

    /// <summary>
    /// сравнение объектов
    /// </summary>
    /// <param name="item">объект с которым необходимо сравнить</param>
    /// <returns>истина если объекты равны</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal bool IsEqual(ExcelAlignment item)
    {
      return FHorizontal == item.Horizontal &&
        FIndent == item.Indent &&
        FVertical == item.Vertical &&
        FVerticalText == item.FVerticalText &&
        FWrapText == item.FWrapText;
    }

    /// <summary>
    /// горизотнальный отступ
    /// </summary>
    public XlHAlign Horizontal
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FHorizontal; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FHorizontal = value; }
    }

    /// <summary>
    /// отступ
    /// </summary>
    public int Indent
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FIndent; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FIndent = value; }
    }

    /// <summary>
    /// вертикальный отступ
    /// </summary>
    public XlVAlign Vertical
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FVertical; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FVertical = value; }
    }

    /// <summary>
    /// вертикальное отображение
    /// </summary>
    public bool VerticalText
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FVerticalText; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FVerticalText = value; }
    }

    /// <summary>
    /// перенос текста
    /// </summary>
    public bool WrapText
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FWrapText; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FWrapText = value; }
    }

    /// <summary>
    /// Запись отступа в XMLElement
    /// </summary>
    /// <param name="node">элемент, где необходимо запись свойст</param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void FillXMLAttribute(XmlElement node)
    {
      if (FHorizontal != XlHAlign.Automatic)
      {
        String n = "";
        switch (FHorizontal)
        {
          case XlHAlign.Center: n = "Center"; break;
          case XlHAlign.CenterAcrossSelection: n = "CenterAcrossSelection"; break;
          case XlHAlign.Distributed: n = "Distributed"; break;
          case XlHAlign.Fill: n = "Fill"; break;
          case XlHAlign.Justify: n = "Justify"; break;
          case XlHAlign.Left: n = "Left"; break;
          case XlHAlign.Right: n = "Right"; break;
        }

        node.SetAttribute("Horizontal", "urn:schemas-microsoft-com:office:spreadsheet", n);
      }

      node.SetAttribute("Indent", "urn:schemas-microsoft-com:office:spreadsheet", FIndent.ToString());

      if (FVertical != 0)
      {
        String n = "";
        switch (FVertical)
        {
          case XlVAlign.Bottom: n = "Bottom"; break;
          case XlVAlign.Center: n = "Center"; break;
          case XlVAlign.Distributed: n = "Distributed"; break;
          case XlVAlign.Justify: n = "Justify"; break;
          case XlVAlign.Top: n = "Top"; break;
        }

        node.SetAttribute("Vertical", "urn:schemas-microsoft-com:office:spreadsheet", n);
      }

      node.SetAttribute("VerticalText", "urn:schemas-microsoft-com:office:spreadsheet", FVerticalText ? "1" : "0");
      node.SetAttribute("WrapText", "urn:schemas-microsoft-com:office:spreadsheet", FWrapText ? "1" : "0");
    }

    #region ICloneable Members
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion
  }

  /// <summary>
  /// Рамка для стиля в XML
  /// </summary>
  public class ExcelBorder : ICloneable
  {
    private string FColor = "";
    private XlLineStyle FLineStyle = XlLineStyle.None;
    private XlBorderWidth FWeight = XlBorderWidth.xlHairline;

    /// <summary>
    /// Клонирование
    /// </summary>
    /// <returns>копия объекта</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal ExcelBorder Clone()
    {
      ExcelBorder res = new ExcelBorder();
      res.FColor = FColor;
      res.FLineStyle = FLineStyle;
      res.FWeight = FWeight;

      return res;
    }

    /// <summary>
    /// сравнение объектов
    /// </summary>
    /// <param name="item">объект с которым необходимо сравнить</param>
    /// <returns>истина если объекты равны</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal bool IsEqual(ExcelBorder item)
    {
      return FColor == item.Color &&
        FLineStyle == item.FLineStyle &&
        FWeight == item.FWeight;

    }

    /// <summary>
    /// цвет линии
    /// </summary>
    public string Color
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FColor; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FColor = value; }
    }

    /// <summary>
    /// стиль линии
    /// </summary>
    public XlLineStyle LineStyle
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FLineStyle; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FLineStyle = value; }
    }

    /// <summary>
    /// толщина линии
    /// </summary>
    public XlBorderWidth Width
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FWeight; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FWeight = value; }
    }

    /// <summary>
    /// записать свойства рамки в XMLElement
    /// </summary>
    /// <param name="node"></param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void FillXMLAttribute(XmlElement node)
    {
      if (FColor != "") node.SetAttribute("Color", "urn:schemas-microsoft-com:office:spreadsheet", FColor);

      String n = "";
      switch (FLineStyle)
      {
        case XlLineStyle.Continuous:
          n = "Continuous";
          break;
        case XlLineStyle.Dash:
          n = "Dash";
          break;
        case XlLineStyle.DashDot:
          n = "DashDot";
          break;
        case XlLineStyle.DashDotDot:
          n = "DashDotDot";
          break;
        case XlLineStyle.Dot:
          n = "Dot";
          break;
        case XlLineStyle.Double:
          n = "Double";
          break;
        case XlLineStyle.SlantDashDot:
          n = "SlantDashDot";
          break;
        default:
          n = "None";
          break;
      }

      node.SetAttribute("LineStyle", "urn:schemas-microsoft-com:office:spreadsheet", n);

      node.SetAttribute("Weight", "urn:schemas-microsoft-com:office:spreadsheet", ((int)FWeight).ToString());
    }

    #region ICloneable Members
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    object ICloneable.Clone()
    {
      return Clone();
    }
    #endregion
  }

  /// <summary>
  /// Рамки для стиля Xml
  /// </summary>
  public class ExcelBorders : ICloneable
  {
    private ExcelBorder FBottom = new ExcelBorder();
    private ExcelBorder FTop = new ExcelBorder();
    private ExcelBorder FRight = new ExcelBorder();
    private ExcelBorder FLeft = new ExcelBorder();

    /// <summary>
    /// Клонирование
    /// </summary>
    /// <returns>копия объекта</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal ExcelBorders Clone()
    {
      ExcelBorders res = new ExcelBorders();

      res.FBottom = FBottom.Clone();
      res.FLeft = FLeft.Clone();
      res.FRight = FRight.Clone();
      res.FTop = FTop.Clone();

      return res;
    }

    /// <summary>
    /// сравнение объектов
    /// </summary>
    /// <param name="item">объект с которым необходимо сравнить</param>
    /// <returns>истина если объекты равны</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal bool IsEqual(ExcelBorders item)
    {
      return FBottom.IsEqual(item.FBottom) &&
        FTop.IsEqual(item.FTop) &&
        FRight.IsEqual(item.FRight) &&
        FLeft.IsEqual(item.FLeft);
    }

    /// <summary>
    /// Нижняя рамка
    /// </summary>
    public ExcelBorder Bottom
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FBottom; }
    }

    /// <summary>
    /// Верхняя рамка
    /// </summary>
    public ExcelBorder Top
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FTop; }
    }

    /// <summary>
    /// Правая рамка
    /// </summary>
    public ExcelBorder Right
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FRight; }
    }

    /// <summary>
    /// Левая рамка
    /// </summary>
    public ExcelBorder Left
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FLeft; }
    }

    /// <summary>
    /// запись свойства с в XMLElement
    /// </summary>
    /// <param name="node">элемнет в который необходимо записать свойства</param>
    /// <param name="d">документ к которому принадлежит</param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void FillXMLAttribute(XmlElement node, XmlDocument d)
    {
      XmlElement n;
      n = d.CreateElement("ss:Border", "urn:schemas-microsoft-com:office:spreadsheet");
      n.SetAttribute("Position", "urn:schemas-microsoft-com:office:spreadsheet", "Bottom");
      FBottom.FillXMLAttribute(n);
      node.AppendChild(n);

      n = d.CreateElement("ss:Border", "urn:schemas-microsoft-com:office:spreadsheet");
      n.SetAttribute("Position", "urn:schemas-microsoft-com:office:spreadsheet", "Top");
      FTop.FillXMLAttribute(n);
      node.AppendChild(n);

      n = d.CreateElement("ss:Border", "urn:schemas-microsoft-com:office:spreadsheet");
      n.SetAttribute("Position", "urn:schemas-microsoft-com:office:spreadsheet", "Right");
      FRight.FillXMLAttribute(n);
      node.AppendChild(n);

      n = d.CreateElement("ss:Border", "urn:schemas-microsoft-com:office:spreadsheet");
      n.SetAttribute("Position", "urn:schemas-microsoft-com:office:spreadsheet", "Left");
      FLeft.FillXMLAttribute(n);
      node.AppendChild(n);
    }

    #region ICloneable Members
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion
  }

  /// <summary>
  /// Фон для стиля в XML
  /// </summary>
  public class ExcelInterior : ICloneable
  {
    private string FColor = "";
    private XlPattern FPattern;
    private string FPatternColor = "";

    /// <summary>
    /// Клонирование
    /// </summary>
    /// <returns>копия объекта</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal ExcelInterior Clone()
    {
      ExcelInterior res = new ExcelInterior();
      res.FColor = FColor;
      res.FPattern = FPattern;
      res.FPatternColor = FPatternColor;

      return res;
    }

    /// <summary>
    /// сравнение объектов
    /// </summary>
    /// <param name="item">объект с которым необходимо сравнить</param>
    /// <returns>истина если объекты равны</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal bool IsEqual(ExcelInterior item)
    {
      return FColor == item.FColor &&
        FPattern == item.FPattern &&
        FPatternColor == item.FPatternColor;
    }

    /// <summary>
    /// цвет интерьера
    /// </summary>
    public string Color
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FColor; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FColor = value; }
    }

    /// <summary>
    /// штипка интерьера
    /// </summary>
    public XlPattern Pattern
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FPattern; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FPattern = value; }
    }

    /// <summary>
    /// цвет шестки
    /// </summary>
    public string PatternColor
    {
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      get { return FPatternColor; }
      [MethodImplAttribute(MethodImplOptions.NoInlining)]
      set { FPatternColor = value; }
    }

    /// <summary>
    /// запись эллементов интерьера в XMLElement
    /// </summary>
    /// <param name="node">элемент ,в где нужно сохранить переменные </param>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    internal void FillXMLAttribute(XmlElement node)
    {
      if (FColor != "") node.SetAttribute("Color", "urn:schemas-microsoft-com:office:spreadsheet", FColor);

      String n = "";
      switch (FPattern)
      {
        case XlPattern.DiagCross: n = "DiagCross"; break;
        case XlPattern.DiagStripe: n = "DiagStripe"; break;
        case XlPattern.Gray0625: n = "Gray0625"; break;
        case XlPattern.Gray125: n = "Gray125"; break;
        case XlPattern.Gray25: n = "Gray25"; break;
        case XlPattern.Gray50: n = "Gray50"; break;
        case XlPattern.Gray75: n = "Gray75"; break;
        case XlPattern.HorzStripe: n = "HorzStripe"; break;
        case XlPattern.ReverseDiagStripe: n = "ReverseDiagStripe"; break;
        case XlPattern.Solid: n = "Solid"; break;
        case XlPattern.ThickDiagCross: n = "ThickDiagCross"; break;
        case XlPattern.ThinDiagCross: n = "ThinDiagCross"; break;
        case XlPattern.ThinDiagStripe: n = "ThinDiagStripe"; break;
        case XlPattern.ThinHorzCross: n = "ThinHorzCross"; break;
        case XlPattern.ThinHorzStripe: n = "ThinHorzStripe"; break;
        case XlPattern.ThinReverseDiagStripe: n = "ThinReverseDiagStripe"; break;
        case XlPattern.ThinVertStripe: n = "ThinVertStripe"; break;
        case XlPattern.VertStripe: n = "VertStripe"; break;
        default: n = "None"; break;
      }
      node.SetAttribute("Pattern", "urn:schemas-microsoft-com:office:spreadsheet", n);

      if ((FPatternColor != "") && (FPattern != 0)) node.SetAttribute("PatternColor", "urn:schemas-microsoft-com:office:spreadsheet", FPatternColor);
    }
    #region ICloneable Members
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion
  }
}
