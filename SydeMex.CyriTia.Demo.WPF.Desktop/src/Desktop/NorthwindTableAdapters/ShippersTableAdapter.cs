namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Shippers table of the Northwind data set.</summary>
    public class ShippersTableAdapter : TableAdapterBase
    {
        public ShippersTableAdapter() : base("Shippers") { }
    }
}
