namespace SydeMex.CyriTia.WPF
{
    /// <summary>A member on an axis path: the member (Parent) and the path node of the hierarchy before it (MetaParent).</summary>
    public class MetaMember
    {
        internal TMember FParent;
        internal MetaMember FMetaParent;

        internal MetaMember(MetaMember AMetaParent, TMember AParent)
        {
            FMetaParent = AMetaParent;
            FParent = AParent;
        }

        public TMember Parent { get { return FParent; } }
        public MetaMember MetaParent { get { return FMetaParent; } }
    }
}
