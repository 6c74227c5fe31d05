namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Products table of the Northwind data set.</summary>
    public class ProductsTableAdapter : TableAdapterBase
    {
        public ProductsTableAdapter() : base("Products") { }
    }
}
