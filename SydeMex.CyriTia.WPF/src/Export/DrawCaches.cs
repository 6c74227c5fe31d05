using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WPF.Export {
  /// <summary>
  /// класс работы с кэшами для отрисовки, пенами и шрифтами
  /// </summary>
  /// 
  internal static class DrawCaches {
    #region FIelds
    /// <summary>
    /// кэш для пен
    /// </summary>
    static Hashtable FPens = new Hashtable();
    /// <summary>
    /// кэш для щеток
    /// </summary>
    static Hashtable FBrushes = new Hashtable();
    /// <summary>
    /// кэш для шрифтов
    /// </summary>
    static Hashtable FFonts = new Hashtable();
    /// <summary>
    /// отображение элементов стиля на кисти
    /// </summary>
    static Hashtable FVSR = new Hashtable();
    #endregion
    #region Private methods
    /// <summary>
    /// добавляет в кэш перо
    /// </summary>
    /// <param name="APen">добавляемое перо</param>
    /// <returns>False - перо не задано</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static bool AddPen(Pen APen) {
      // A null pen is rejected with false and nothing is cached; any non-null pen counts as
      // success even when it is not stored.
      if (APen == null) return false;
      if (FPens.Contains(APen)) return true;
      // Pens are keyed by color, and the first pen stored for a color is kept. A pen with
      // Color.Empty is never cached, so GetPen builds a new pen on every call for that color.
      if ((APen.Color != Color.Empty) &&
        (!FPens.ContainsKey(APen.Color))) FPens.Add(APen.Color, APen);
      return true;
    }
    /// <summary>
    /// добавляет щетку в кэш
    /// </summary>
    /// <param name="ABrush">добавляемая щетка</param>
    /// <returns></returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static bool AddBrush(SolidBrush ABrush) {
      if (ABrush == null) return false;
      // Brushes are keyed by color, and an existing entry wins. This check keeps Hashtable.Add
      // from throwing on a duplicate key.
      if (FBrushes.Contains(ABrush.Color)) return true;
      FBrushes.Add(ABrush.Color, ABrush);
      return true;
    }

    /// <summary>
    /// добавляет линейную градиентную щетку в кэш
    /// </summary>
    /// <param name="ALBrush">добавляемая градиентинейная щетка</param>
    /// <returns></returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static bool AddLineBrush(LinearGradientBrush ALBrush) {
      if (ALBrush == null) return false;
      if (FBrushes.Contains(ALBrush)) return true;
      // The key is the LinearColors array, which a Hashtable compares by reference. Each call
      // therefore adds a distinct key, and such entries never collide with the Color keys that
      // GetBrush looks up.
      FBrushes.Add(ALBrush.LinearColors, ALBrush);
      return true;
    }

    /// <summary>
    /// добавляет в кеш объект для отрисовки элемента визуального оформления
    /// </summary>
    /// <param name="AKey">ключ по которому добаляется в кэш объект ,ключ  -VisualStyleElement элемент визуального оформления </param>
    /// <param name="AValue">добавляемый в кэш объект</param>
    /// <returns></returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    static bool AddVSRenderer(VisualStyleElement AKey, VisualStyleRenderer AValue) {
      if (AValue == null) return false;
      if (FVSR.Contains(AValue)) return true;
      // Hashtable.Add throws if this element is already a key, so callers reach this only after a
      // failed lookup.
      FVSR.Add(AKey, AValue);
      return true;
    }
    #endregion
    #region Public methods
    /// <summary>
    /// возвращает перо соответсвующее цвету
    /// </summary>
    /// <param name="AColor">цвет для пера</param>
    /// <returns>перо</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static Pen GetPen(Color AColor) {
      // The Hashtable indexer returns null for a missing key, so null here means the pen has not
      // been cached.
      Pen res = (Pen)FPens[AColor];
      if (res == null) {
        res = new Pen(AColor);
        AddPen(res);
      }
      return res;
    }
    /// <summary>
    /// возвращает щетку для отрисовки заданной цветом
    /// </summary>
    /// <param name="AColor">цвет щетки</param>
    /// <returns>щетка</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static SolidBrush GetBrush(Color AColor) {
      // As with pens, null means no cached brush for this color, and a new brush is created and
      // stored.
      SolidBrush res = (SolidBrush)FBrushes[AColor];
      if (res == null) {
        res = new SolidBrush(AColor);
        AddBrush(res);
      }
      return res;
    }
    /// <summary>
    /// возвращает объект отрисовки элемента визуального оформления
    /// </summary>
    /// <param name="AData">элемент визуального оформления</param>
    /// <returns>объект отрисовки элемента визуального оформления</returns>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static VisualStyleRenderer GetVSRenderer(VisualStyleElement AData) {
      VisualStyleRenderer res = (VisualStyleRenderer)FVSR[AData];
      if (res == null) {
        // The VisualStyleRenderer constructor throws when the element is not defined or visual
        // styles are unavailable, and in that case nothing is cached.
        res = new VisualStyleRenderer(AData);
        AddVSRenderer(AData, res);
      }
      return res;
    }
    /// <summary>
    /// Метод чистит все таблицы кэша
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public static void ClearALL() {
      // This only drops references. Objects handed out earlier stay with their callers, and later
      // Get calls create fresh ones.
      FPens.Clear();
      FBrushes.Clear();
      FFonts.Clear();
      FVSR.Clear();
    }
    #endregion
  }
}
