namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A numeric cell of a line: member IDs per level, its line index and its value.
    /// </summary>
    public struct TCubeDataNumeric
    {
        public int[] MemberIDs;
        public long LineIdx;
        public double Value;
        public string FormattedValue;
    }
}
