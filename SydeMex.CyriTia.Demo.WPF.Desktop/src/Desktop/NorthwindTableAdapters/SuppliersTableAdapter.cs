namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Suppliers table of the Northwind data set.</summary>
    public class SuppliersTableAdapter : TableAdapterBase
    {
        public SuppliersTableAdapter() : base("Suppliers") { }
    }
}
