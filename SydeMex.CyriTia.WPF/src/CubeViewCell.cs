/*
 * Turns raw cell formatting values into WPF brushes and font settings for cube view cells.
 * T_CellColorSettings and T_CellFontSettings each build themselves from loose object values
 * through a static factory that returns null when every input is null, so null means "no
 * formatting". TLineData bundles a cell value and its formatted text with these two settings
 * objects, and TCellFormattingProperties exposes text, brushes and font values as public
 * properties.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace SydeMex.CyriTia.WPF
{
  internal struct TLineData
  {
    internal object Value;
    internal string FormattedValue;
    internal T_CellColorSettings Colors;
    internal T_CellFontSettings Fonts;
    
    internal TLineData(object value, string formattedValue, 
                       T_CellColorSettings colors, T_CellFontSettings fonts)
    {
      Value = value;
      FormattedValue = formattedValue;
      Colors = colors;
      Fonts = fonts;
    }
  }

  internal class T_CellColorSettings
  {
    internal Brush Background;
    internal Brush Foreground;
    
    /// <summary>
    /// Each color is read as an integer whose low byte is red, the next byte green and the third
    /// blue; higher bits are dropped and alpha is always 255, so 0x0000FF gives pure red and
    /// 0xFF0000 pure blue. Convert.ToUInt32 throws for negative or non-numeric input.
    /// </summary>
    internal static T_CellColorSettings GetColorSettings(object backColor, object foreColor)
    {
      if (backColor == null && foreColor == null)
        return null;

      // A side passed as null keeps its brush null, so only the supplied color is set.
      T_CellColorSettings result = new T_CellColorSettings();
      if (backColor != null)
      {
        UInt32 colorValue = Convert.ToUInt32(backColor);
        byte Red   = Convert.ToByte( colorValue        & 255u);
        byte Green = Convert.ToByte((colorValue >>  8) & 255u);
        byte Blue  = Convert.ToByte((colorValue >> 16) & 255u);
        result.Background = new SolidColorBrush(Color.FromArgb(255, Red, Green, Blue));
      }

      if (foreColor != null)
      {
        UInt32 colorValue = Convert.ToUInt32(foreColor);
        byte Red   = Convert.ToByte( colorValue        & 255u);
        byte Green = Convert.ToByte((colorValue >>  8) & 255u);
        byte Blue  = Convert.ToByte((colorValue >> 16) & 255u);
        result.Foreground = new SolidColorBrush(Color.FromArgb(255, Red, Green, Blue));
      }

      return result;
    }
  }

  internal class T_CellFontSettings
  {
    internal FontStyle StyleItalic = FontStyles.Normal;
    internal FontWeight StyleBold = FontWeights.Normal;
    internal TextDecorationCollection StyleLine;
    internal FontFamily FontName;
    internal double? FontSize = null;
    
    /// <summary>
    /// fontFlags is a bit set: 1 bold, 2 italic, 4 underline, 8 strikethrough, so 3 gives bold
    /// italic. When both 4 and 8 are set, strikethrough wins because it is assigned last; unset
    /// bits keep the Normal defaults.
    /// </summary>
    internal static T_CellFontSettings GetFontSettings(object fontFlags, object fontName, object fontSize)
    {
      if (fontFlags == null && fontName == null && fontSize == null)
        return null;

      T_CellFontSettings result = new T_CellFontSettings();
      if (fontFlags != null)
      {
        result.StyleItalic = FontStyles.Normal;

        int Flags = Convert.ToInt32(fontFlags);
        if ((Flags & 0x00001) > 0)
          result.StyleBold = FontWeights.Bold;
         if ((Flags & 0x00002) > 0)
           result.StyleItalic = FontStyles.Italic;
         if ((Flags & 0x00004) > 0)
           result.StyleLine = TextDecorations.Underline;
         if ((Flags & 0x00008) > 0)
           result.StyleLine = TextDecorations.Strikethrough;
      }

      // The name goes to FontFamily as text, so any object's ToString result becomes the family
      // name.
      if (fontName != null)
        result.FontName = new FontFamily(fontName.ToString());

      // FontSize stays null unless a size is given, so an absent size is told apart from a given
      // one.
      if (fontSize != null)
        result.FontSize = Convert.ToDouble(fontSize);

      return result;
    }
  }

  public class TCellFormattingProperties
  {
    private string fFormattedValue;
    private Brush fBackground;
    private Brush fForeground;
    private FontStyle fFontStyle;
    private FontFamily fFontFamily;
    private FontWeight fFontWeight;
    private double? fFontSize;
    private TextDecorationCollection fTextDecorations;

    public TCellFormattingProperties()
    {
    }

    internal TCellFormattingProperties(string formattedValue)
    {
      FormattedValue = formattedValue;
    }

    internal TCellFormattingProperties(string formattedValue, Brush background,
                    Brush foreground, FontStyle fontStyle, FontFamily fontName, double? fontSize, FontWeight fontWeight, TextDecorationCollection textDecorations)
    {
      FormattedValue = formattedValue;
      Background = background;
      Foreground = foreground;
      FontStyle = fontStyle;
      FontFamily = fontName;
      FontSize = fontSize;
      FontWeight = fontWeight;
      // The decorations are copied into a new collection and a null argument becomes an empty one,
      // so this constructor never leaves TextDecorations null; the other two constructors do.
      fTextDecorations = textDecorations == null ? new TextDecorationCollection() : new TextDecorationCollection(textDecorations);
    }

    public string FormattedValue
    {
      get { return fFormattedValue; }
      set { fFormattedValue = value; }
    }

    public Brush Background
    {
      get { return fBackground; }
      set { fBackground = value; }
    }

    public Brush Foreground
    {
      get { return fForeground; }
      set { fForeground = value; }
    }

    public FontStyle FontStyle
    {
      get { return fFontStyle; }
      set { fFontStyle = value; }
    }

    public FontFamily FontFamily
    {
      get { return fFontFamily; }
      set { fFontFamily = value; }
    }

    public FontWeight FontWeight
    {
      get { return fFontWeight; }
      set { fFontWeight = value; }
    }

    /// <summary>
    /// Read-only: only the full constructor sets it.
    /// </summary>
    public TextDecorationCollection TextDecorations
    {
        get { return fTextDecorations; }
    }


    public double? FontSize
    {
      get { return fFontSize; }
      set { fFontSize = value; }
    }
  }
}
