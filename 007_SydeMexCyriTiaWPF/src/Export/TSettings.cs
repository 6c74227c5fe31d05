namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Stand-alone style settings (back, border and text) of one pivot element.
    /// </summary>
    public class TSettings : TTextFormat
    {
    }
}
