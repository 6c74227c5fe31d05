/*
 * Base for the XML wrapper types: each subclass keeps a value in serializable fields and rebuilds
 * it in GetBack, and the non-generic IxmlGetBack view returns the same result as object for
 * callers that do not know T.
 */
using System.Xml.Serialization;
using System.Windows;
using SydeMex.Common;
using SydeMex.CyriTia.WPF.Export;
using SydeMex.CyriTia.WPF;
using Media = System.Windows.Media;
using WPF = System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace SydeMex.Common
{
  public abstract class TxmlWrapper<T> : IxmlGetBack
  {
    public abstract T GetBack();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TxmlWrapper() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TxmlWrapper(T AData) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    object IxmlGetBack.GetBack()
    {
      return GetBack();
    }
  }
}
