namespace SydeMex.CyriTia.WPF
{
    /// <summary>A level as a row or column of the cell set's fixed area, with the count of member cells on it.</summary>
    public class TCellsetLevel
    {
        internal TLevel FLevel;
        internal int FCellsCount;
        internal int FDepth;

        internal TCellsetLevel(TLevel ALevel)
        {
            FLevel = ALevel;
        }

        public TLevel Level { get { return FLevel; } }
    }
}
