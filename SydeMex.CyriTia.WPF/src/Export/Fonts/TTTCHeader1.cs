namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Header of a TrueType collection (version 1): the 'ttcf' tag and the offset of each font.
    /// </summary>
    internal class TTTCHeader1
    {
        public string TAG;
        public uint Version;
        public uint numFonts;
        public int[] OffsetTable;
    }
}
