namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Orders table of the Northwind data set.</summary>
    public class OrdersTableAdapter : TableAdapterBase
    {
        public OrdersTableAdapter() : base("Orders") { }
    }
}
