using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.WinForms.Desktop
{
    /// <summary>The "no date part" value under the names the table and manager code use.</summary>
    internal static class THierBIMemberType
    {
        internal const TBIMembersType HBMTNone = TBIMembersType.bimtNone;
    }

    internal static class THierDataBIMembersType
    {
        internal const TBIMembersType bim_none = TBIMembersType.bimtNone;
    }
}
