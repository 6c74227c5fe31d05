namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>A remembered series type, changed in place.</summary>
    internal class SeriesTypeWrapper
    {
        internal SeriesTypeWrapper(SeriesType AValue) { Value = AValue; }

        public SeriesType Value { get; set; }
    }
}
