namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Order Details table of the Northwind data set.</summary>
    public class Order_DetailsTableAdapter : TableAdapterBase
    {
        public Order_DetailsTableAdapter() : base("Order Details") { }
    }
}
