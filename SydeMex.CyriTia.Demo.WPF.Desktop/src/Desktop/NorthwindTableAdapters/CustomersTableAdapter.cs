namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Customers table of the Northwind data set.</summary>
    public class CustomersTableAdapter : TableAdapterBase
    {
        public CustomersTableAdapter() : base("Customers") { }
    }
}
