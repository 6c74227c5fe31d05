/*
 * XML-serializable form of a TGradData: the constructor turns its Inner and Inner2 colors into two
 * TxmlColor fields, and GetBack builds a new TGradData from them in the same order.
 */
using System.Xml.Serialization;
using System.Windows;
using Media = System.Windows.Media;
using SydeMex.Common;
using Common = SydeMex.CyriTia.WPF.Common;
using WPF = System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace SydeMex.Common
{
  internal class TxmlGradData : TxmlWrapper<SydeMex.CyriTia.WPF.Export.TGradData>
  {
    public TxmlColor color1;

    public TxmlColor color2;

    /// <summary>
    /// XmlSerializer uses this parameterless constructor and then fills the fields from the XML.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TxmlGradData()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TxmlGradData(SydeMex.CyriTia.WPF.Export.TGradData AData)
    {
      color1 = new TxmlColor(AData.Inner);
      color2 = new TxmlColor(AData.Inner2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override SydeMex.CyriTia.WPF.Export.TGradData GetBack()
    {
      return new SydeMex.CyriTia.WPF.Export.TGradData(color1.GetBack(), color2.GetBack());
    }
  }
}
