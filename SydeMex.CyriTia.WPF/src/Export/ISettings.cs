namespace SydeMex.CyriTia.WPF.Export
{
    /// <summary>
    /// Every style value of a drawn cell: colours, sizing and text settings together.
    /// </summary>
    internal interface ISettings : ISettingsColor, ISettingsSizing, ISettingsText
    {
    }
}
