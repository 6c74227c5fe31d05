namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>A group key with the item filed under it (a measure under one of its display folders).</summary>
    public class GroupedItem<TGrp, TItem>
    {
        public TGrp Grp { get; private set; }

        public TItem Measure { get; private set; }

        public GroupedItem(TGrp grp, TItem item)
        {
            Grp = grp;
            Measure = item;
        }
    }
}
