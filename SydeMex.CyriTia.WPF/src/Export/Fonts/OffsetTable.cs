namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The offset table that opens a TrueType font: its version and how many tables follow.
    /// </summary>
    internal class OffsetTable
    {
        public int Version;
        public int NumberOfTables;
        public int SearchRange;
        public int EntrySelector;
        public int RangeShift;
    }
}
