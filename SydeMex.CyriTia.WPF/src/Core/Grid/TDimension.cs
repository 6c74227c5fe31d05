/*
 * Wraps a cube dimension for a grid: the constructor makes one grid hierarchy per cube hierarchy,
 * and the name and description properties pass through the cube dimension's values. Each of those
 * falls back to an empty string when no cube dimension is attached, and Visible is a plain flag
 * kept beside them.
 */
namespace SydeMex.CyriTia.WPF
{
    /// <summary>A grid dimension: the grid hierarchies of a cube dimension.</summary>
    public class TDimension : IDescriptionable
    {
        internal TCustomOLAPGrid FGrid;
        internal TCubeDimension FCubeDimension;
        internal THierarchies FHierarchies;
        internal bool FVisible = true;

        internal TDimension(TCustomOLAPGrid AGrid, TCubeDimension ACubeDimension)
        {
            FGrid = AGrid;
            FCubeDimension = ACubeDimension;
            FHierarchies = new THierarchies(this);
            // A null cube dimension leaves the hierarchy list empty instead of failing; each
            // THierarchy made here copies its unique name from its cube hierarchy.
            if (ACubeDimension != null)
                foreach (TCubeHierarchy h in ACubeDimension.Hierarchies)
                    FHierarchies.Add(new THierarchy(this, h));
        }

        public TCustomOLAPGrid Grid { get { return FGrid; } }
        public TCubeDimension CubeDimension { get { return FCubeDimension; } }
        public THierarchies Hierarchies { get { return FHierarchies; } }
        public string DisplayName { get { return FCubeDimension == null ? "" : FCubeDimension.DisplayName; } }
        public string UniqueName { get { return FCubeDimension == null ? "" : FCubeDimension.UniqueName; } }
        public string Description { get { return FCubeDimension == null ? "" : FCubeDimension.Description; } }

        public bool Visible
        {
            get { return FVisible; }
            set { FVisible = value; }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
