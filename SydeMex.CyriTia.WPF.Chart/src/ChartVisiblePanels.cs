/*
 * Holds a chart's panel-visibility switches as WPF dependency properties, each with a default of
 * true. Each CLR property reads and writes only through GetValue and SetValue, so bindings, styles
 * and the registered default all apply to it. The attributes describe the properties to designers
 * and mark them to be written as XML attributes by XmlSerializer.
 */
using System.ComponentModel;


namespace SydeMex.CyriTia.WPF.Chart
{
  public class ChartVisiblePanels : VisiblePanels
  {
    /// <summary>
    /// Settable only from within this assembly; nothing in this class reads it.
    /// </summary>
    internal TOLAPChart Chart { get; set; }
    /// <summary>
    /// Each registered name must match its wrapper property's name, because XAML and bindings find
    /// the property by that string; the metadata default of true is what GetValue returns until a
    /// value is set.
    /// </summary>
    public static readonly System.Windows.DependencyProperty AllowColorAreaProperty = System.Windows.DependencyProperty.Register("AllowColorArea", typeof(bool), typeof(ChartVisiblePanels), new System.Windows.PropertyMetadata(true));
    public static readonly System.Windows.DependencyProperty AllowSizeAreaProperty = System.Windows.DependencyProperty.Register("AllowSizeArea", typeof(bool), typeof(ChartVisiblePanels), new System.Windows.PropertyMetadata(true));
    public static readonly System.Windows.DependencyProperty AllowShapeAreaProperty = System.Windows.DependencyProperty.Register("AllowShapeArea", typeof(bool), typeof(ChartVisiblePanels), new System.Windows.PropertyMetadata(true));
    public static readonly System.Windows.DependencyProperty AllowDetailsAreaProperty = System.Windows.DependencyProperty.Register("AllowDetailsArea", typeof(bool), typeof(ChartVisiblePanels), new System.Windows.PropertyMetadata(true));
    /// <summary>
    /// Same shape as the four registrations above, with a default of true.
    /// </summary>
    public static readonly System.Windows.DependencyProperty AllowLegendsProperty = System.Windows.DependencyProperty.Register("AllowLegends", typeof(bool), typeof(ChartVisiblePanels), new System.Windows.PropertyMetadata(true));

    public ChartVisiblePanels()
    {

    }

    /// <summary>
    /// DefaultValue(true) has to agree with the PropertyMetadata default, since XmlSerializer
    /// leaves out values equal to it and a reader then gets the metadata default back; if the two
    /// differed, a value of true would be lost on a round trip.
    /// </summary>
    [System.ComponentModel.Description("Defines the visibility of the Color area.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Xml.Serialization.XmlAttribute]
    public bool AllowColorArea
    {
      // The cast to bool cannot fail while only SetValue with a bool stores into this property.
      get { return (bool)GetValue(AllowColorAreaProperty); }
      set { SetValue(AllowColorAreaProperty, value); }
    }
    [System.ComponentModel.Description("Defines the visibility of the Size area.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Xml.Serialization.XmlAttribute]
    public bool AllowSizeArea
    {
      get { return (bool)GetValue(AllowSizeAreaProperty); }
      set { SetValue(AllowSizeAreaProperty, value); }
    }
    [System.ComponentModel.Description("Defines the visibility of the Shape area.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Xml.Serialization.XmlAttribute]
    public bool AllowShapeArea
    {
      get { return (bool)GetValue(AllowShapeAreaProperty); }
      set { SetValue(AllowShapeAreaProperty, value); }
    }
    [System.ComponentModel.Description("Defines the visibility of the Details area.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Xml.Serialization.XmlAttribute]
    public bool AllowDetailsArea
    {
      get { return (bool)GetValue(AllowDetailsAreaProperty); }
      set { SetValue(AllowDetailsAreaProperty, value); }
    }
    /// <summary>
    /// This one flag covers the Color, Shape and Size legends together rather than one flag per
    /// area.
    /// </summary>
    [System.ComponentModel.Description("Defines the visibility status of legends for the Color, Shape and Size areas.")]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.NotifyParentProperty(true)]
    [System.Xml.Serialization.XmlAttribute]
    public bool AllowLegends
    {
      // The getter and setter work like those above: storage stays in the dependency property, so
      // a change made in code and one made by a binding take the same path.
      get { return (bool)GetValue(AllowLegendsProperty); }
      set { SetValue(AllowLegendsProperty, value); }
    }
  }
}
