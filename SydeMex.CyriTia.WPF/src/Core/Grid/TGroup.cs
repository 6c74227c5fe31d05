namespace SydeMex.CyriTia.WPF
{
    /// <summary>A named group of a hierarchy's members, the item type of THierarchies' TGroups.</summary>
    public class TGroup
    {
    }
}
