/*
 * Holds separate color arrays for the left, top, right and bottom cell borders, plus a combined
 * All array. The constructors fill either the four sides or All, and leave the rest null.
 * InsertFirst puts a color in front of every array, and SwapLines exchanges opposite sides. Equals
 * and GetHashCode compare by array contents through TCommon helpers, not by reference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
  /// <summary>
  /// Класс, определяющий набор цветов для рисования линий по краям ячейки
  /// </summary>
  [Description("A set of color arrays for displaying the lines along the cell borders")]
  public class TLines3D
  {

    /// <summary>
    /// Цвета левого края ячейки
    /// </summary>
    public Color[] Left;
    /// <summary>
    /// Цвета верхнего края ячейки
    /// </summary>
    public Color[] Top;
    /// <summary>
    /// Цвета правого края ячейки
    /// </summary>
    public Color[] Right;
    /// <summary>
    /// Цвета нижнего края ячейки
    /// </summary>
    public Color[] Bottom;
    /// <summary>
    /// Only the single-array constructor sets this. InsertFirst extends it only when it is not
    /// null.
    /// </summary>
    public Color[] All;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TLines3D(Color[] ALeft, Color[] ATop, Color[] ARight, Color[] ABottom)
    {
      Left = ALeft;
      Top = ATop;
      Right = ARight;
      Bottom = ABottom;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TLines3D()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TLines3D(Color[] All)
    {
      // Left, Top, Right and Bottom stay null here.
      this.All = All;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void InsertFirst(ref Color[] AColors, Color AColor)
    {
      // A null array becomes a one-element array, so AColors is never null after this call.
      if (AColors == null)
      {
        AColors = new Color[] { AColor };
      }
      else
      {
        Color[] Colors = new Color[AColors.Length + 1];
        Colors[0] = AColor;
        // Each old element moves up one index. {A, B} with C inserted becomes {C, A, B}.
        for (int i = 1; i <= AColors.Length; i++)
        {
          Colors[i] = AColors[i - 1];
        }
        // The reference now points to a new array, and the old array is left unchanged.
        AColors = Colors;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void InsertFirst(Color AColor)
    {
      // Sides that are null get a one-color array, so on an All-only instance every side becomes
      // {AColor}.
      InsertFirst(ref Left, AColor);
      InsertFirst(ref Top, AColor);
      InsertFirst(ref Right, AColor);
      InsertFirst(ref Bottom, AColor);
      if (All != null)
        InsertFirst(ref All, AColor);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SwapLines()
    {
      // Left and Right swap whole array references, and so do Top and Bottom. The arrays
      // themselves are not altered.
      Color[] SwapLines = Left;
      Left = Right;
      Right = SwapLines;
      SwapLines = Top;
      Top = Bottom;
      Bottom = SwapLines;
    }

    public override bool Equals(Object obj)
    {
      if (obj == null) return false;
      if (GetType() != obj.GetType())
        return false;

      TLines3D p = (TLines3D)obj;

      if (!TCommon.ColorArrayEQ(Left, p.Left))
        return false;
      if (!TCommon.ColorArrayEQ(Top, p.Top))
        return false;
      if (!TCommon.ColorArrayEQ(Bottom, p.Bottom))
        return false;
      if (!TCommon.ColorArrayEQ(Right, p.Right))
        return false;
      if (!TCommon.ColorArrayEQ(All, p.All))
        return false;
      return true;
    }

    public override int GetHashCode()
    {
      // Each element's hash is XORed with a side constant from 1 to 5 and folded in. Because of
      // this, order within an array does not matter, and a color repeated in the same array
      // cancels out: Left {c, c} adds (h^1)^(h^1) = 0.
      int hash = 0;
      if (Left != null)
        for (int i = 0; i < Left.Length; i++)
          hash ^= TCommon.Hash(Left[i]) ^ 1;
      if (Top != null)
        for (int i = 0; i < Top.Length; i++)
          hash ^= TCommon.Hash(Top[i]) ^ 2;
      if (Bottom != null)
        for (int i = 0; i < Bottom.Length; i++)
          hash ^= TCommon.Hash(Bottom[i]) ^ 3;
      if (Right != null)
        for (int i = 0; i < Right.Length; i++)
          hash ^= TCommon.Hash(Right[i]) ^ 4;
      if (All != null)
        for (int i = 0; i < All.Length; i++)
          hash ^= TCommon.Hash(All[i]) ^ 5;
      return hash;
    }
  }
}
