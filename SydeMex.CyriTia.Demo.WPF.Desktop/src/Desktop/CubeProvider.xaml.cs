/*
 * Supplies an OLAP cube over the Northwind dataset; both come from XAML resources and are bound
 * together in the constructor. Before the cube reads data, all eight dataset tables are filled
 * through their table adapters. TOLAPCube_OnCalculateField fills two derived columns row by row.
 */
namespace SydeMex.CyriTia.Demo.WPF.Desktop {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using SydeMex.CyriTia.WPF.Desktop;
    using SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters;
    
    
    public partial class CubeProvider : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Registered as a dependency property, so XAML can bind to the cube.
        /// </summary>
        public static readonly DependencyProperty CubeProperty = DependencyProperty.Register("Cube", typeof(TOLAPCube), typeof(CubeProvider));
        
        public CubeProvider() {
            this.InitializeComponent();
            // The cube is taken from the control's resources, and NorthwindCube.Define then
            // configures it against the dataset resource.
            Cube = (TOLAPCube)this.Resources["OLAPCube"];
            NorthwindCube.Define(Cube, (Northwind)this.Resources["dsNorthwind"]);
        }
        
        public TOLAPCube Cube {
            get {
                return (TOLAPCube)GetValue(CubeProperty);
            }
            set {
                SetValue(CubeProperty, value);
            }
        }
        
        /// <summary>
        /// Sales = Quantity × UnitPrice × (1 − Discount); for example, 10 × 2.5 × (1 − 0.2) = 20.
        /// Employee Name joins the first and last name with a space.
        /// </summary>
        private void TOLAPCube_OnCalculateField(object Sender, TCalculateFieldArgs e) {
            if (e.ThisTable("Order Details"))
                e.Row["Sales"] = Convert.ToDouble(e.Row["Quantity"]) * Convert.ToDouble(e.Row["UnitPrice"]) * (1 - Convert.ToDouble(e.Row["Discount"]));

            if (e.ThisTable("Employees"))
                e.Row["Employee Name"] = e.Row["FirstName"] + " " + e.Row["LastName"];
        }
        
        /// <summary>
        /// Filling every table first means the dataset is complete before the cube reads it.
        /// </summary>
        private void TOLAPCube_BeforeReadDatabase(object sender, System.EventArgs e) {
			Northwind nwdData = (Northwind)this.Resources["dsNorthwind"];
            new CategoriesTableAdapter().Fill(nwdData.Categories);
            new CustomersTableAdapter().Fill(nwdData.Customers);
            new EmployeesTableAdapter().Fill(nwdData.Employees);
            new Order_DetailsTableAdapter().Fill(nwdData.Order_Details);
            new OrdersTableAdapter().Fill(nwdData.Orders);
            new ProductsTableAdapter().Fill(nwdData.Products);
            new ShippersTableAdapter().Fill(nwdData.Shippers);
            new SuppliersTableAdapter().Fill(nwdData.Suppliers);
        }
    }
}
