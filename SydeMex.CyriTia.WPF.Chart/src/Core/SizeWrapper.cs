namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A remembered point size, changed in place.</summary>
    internal class SizeWrapper
    {
        internal SizeWrapper(double ASize) { Size = ASize; }

        public double Size { get; set; }
    }
}
