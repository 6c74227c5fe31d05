namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Header of a version 2 TrueType collection, which adds the digital signature location.
    /// </summary>
    internal class TTTCHeader2 : TTTCHeader1
    {
        public uint ulDsigTag;
        public uint ulDsigLength;
        public uint ulDsigOffset;
    }
}
