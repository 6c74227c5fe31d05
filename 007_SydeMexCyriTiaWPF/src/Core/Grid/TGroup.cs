namespace SydeMex.CyriTia.WPF
{
    /// <summary>A named group of a hierarchy's members, as THierarchies' TGroups holds them.</summary>
    public class TGroup
    {
        public TGroup(TGroupMember AMember)
        {
            Member = AMember;
        }

        public TGroupMember Member { get; private set; }
        public string DisplayName { get { return Member.DisplayName; } }
    }
}
