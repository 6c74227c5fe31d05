namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Categories table of the Northwind data set.</summary>
    public class CategoriesTableAdapter : TableAdapterBase
    {
        public CategoriesTableAdapter() : base("Categories") { }
    }
}
