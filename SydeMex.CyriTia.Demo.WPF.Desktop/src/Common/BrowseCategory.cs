namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// Tree category that groups the samples which connect to a cube of the user's choice.
    /// </summary>
    internal class BrowseCategory : TreeCategory
    {
        public override string DisplayName
        {
            get { return "Browse samples"; }
        }
    }
}
