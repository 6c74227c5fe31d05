namespace SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters
{
    /// <summary>Fills the Employees table of the Northwind data set.</summary>
    public class EmployeesTableAdapter : TableAdapterBase
    {
        public EmployeesTableAdapter() : base("Employees") { }
    }
}
