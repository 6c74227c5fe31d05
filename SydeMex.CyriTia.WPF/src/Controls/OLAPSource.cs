namespace SydeMex.CyriTia.WPF
{
    /// <summary>The type of a pivot control's OLAPSource property (a data source a host can attach; the grid reads its data from Cube).</summary>
    public class OLAPSource
    {
    }
}
