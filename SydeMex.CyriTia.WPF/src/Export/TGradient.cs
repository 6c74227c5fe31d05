/*
 * Keeps a named, ordered array of gradient values and exposes its first and last elements as From
 * and To. Data gives out the array itself, not a copy. TPair joins one color with a float
 * position, either read at one index of a TGradientColor or given directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using SydeMex.CyriTia.WPF.Export;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
  /// <summary>
  /// Representation of gradient color with 2-64 points in array
  /// </summary>
  public class TGradient<T>
  {

    /// <summary>
    /// The array must hold at least one element. From is index 0 and To is the last index.
    /// </summary>
    T[] _Data;
    protected string _Name;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TGradient()
    {
      // With a single element, From and To read and write the same slot. _Name stays null, so
      // ToString returns null.
      _Data = new T[] { default(T) };
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    internal TGradient(string AName, T AData)
      : this()
    {
      // The array built by this() is replaced here by two copies of the same value.
      _Data = new T[] { AData, AData };
      _Name = AName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal TGradient(string AName, params T[] AData)
    {
      // A one-element array passes this check despite the message. The array is stored as given,
      // so later changes the caller makes to it show through.
      if (AData == null || AData.Length < 1)
        throw new ArgumentException("Array's length must be more 1!");
      _Data = AData;
      _Name = AName;
    }

    [XmlIgnore]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public T From
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _Data[0]; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _Data[0] = value; }
    }

    [XmlIgnore]
    [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public T To
    {
      // To is index Length-1: 0 for one element, 1 for two.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _Data[_Data.Length - 1]; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _Data[_Data.Length - 1] = value;
      }
    }

    internal T[] Data
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _Data; }
      // Nothing is checked here. An empty array would make both From and To throw
      // IndexOutOfRangeException.
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _Data = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      return _Name;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void SetName(string AName)
    {
      _Name = AName;
    }
  }
  
  
  internal class TPair
  {

    public System.Drawing.Color Color;

    private float _Position;

    public virtual float Position
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _Position; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { _Position = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TPair(TGradientColor AGrad, int AIndex)
    {
      // Color and position are both read at AIndex, from AGrad.Data and AGrad.Positions, so AIndex
      // must be valid for both arrays.
      Color = AGrad.Data[AIndex];
      // The value is assigned through the virtual Position setter, so a subclass override of
      // Position runs during construction.
      Position = AGrad.Positions[AIndex];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TPair(Color AColor, float APosition)
    {
      Color = AColor;
      Position = APosition;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      return String.Format("Color={0} Position={1}", Color, Position);
    }

  }

}
