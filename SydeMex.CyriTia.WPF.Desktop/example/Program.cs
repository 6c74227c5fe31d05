/*
 * Runs the cube editor over a generated sales DataSet. Main creates the cube, optionally fills its
 * structure, opens the editor and then prints what the cube holds. CreateDataSet adds the
 * relations only after all three tables and their columns exist.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.WinForms.Desktop;

namespace CubeEditorExample
{
    /// <summary>
    /// Builds a small sales DataSet (fact table Sales with Products and Regions), sets a TOLAPCube
    /// over it and opens the cube editor. The cube starts empty, so the editor fills it from the
    /// fact table when it opens; with "--auto" the structure is built first without the window.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms windows need a single-threaded apartment, so the editor cannot open
        /// without this attribute.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            var cube = new TOLAPCube { DataSet = CreateDataSet(), FactTableName = "Sales" };
            if (Array.IndexOf(args, "--auto") >= 0)
                TCubeEditor.AutoFillCubeStructure(cube, "Sales", new[] { "SaleID" });
            // The result is true for Finish and false for Cancel, as the message below shows; the
            // program returns 0 either way.
            bool ok = TCubeEditor.Editor(cube);
            Console.WriteLine("Editor closed with {0}; cube has {1} measures and {2} dimensions.",
                ok ? "Finish" : "Cancel", cube.Measures.Count, cube.Dimensions.Count);
            foreach (var m in cube.Measures) Console.WriteLine("  measure " + m.DisplayName);
            foreach (var d in cube.Dimensions)
                foreach (var h in d.Hierarchies) Console.WriteLine("  " + d.DisplayName + " / " + h.DisplayName);
            return 0;
        }

        static DataSet CreateDataSet()
        {
            var ds = new DataSet("Shop");
            DataTable products = ds.Tables.Add("Products");
            products.Columns.Add("ProductID", typeof(int));
            products.Columns.Add("Product", typeof(string));
            products.Columns.Add("Category", typeof(string));
            products.Rows.Add(1, "Tea", "Drinks");
            products.Rows.Add(2, "Coffee", "Drinks");
            products.Rows.Add(3, "Bread", "Bakery");
            DataTable regions = ds.Tables.Add("Regions");
            regions.Columns.Add("RegionID", typeof(int));
            regions.Columns.Add("Region", typeof(string));
            regions.Rows.Add(1, "North");
            regions.Rows.Add(2, "South");
            DataTable sales = ds.Tables.Add("Sales");
            sales.Columns.Add("SaleID", typeof(int));
            sales.Columns.Add("ProductID", typeof(int));
            sales.Columns.Add("RegionID", typeof(int));
            sales.Columns.Add("SaleDate", typeof(DateTime));
            sales.Columns.Add("Quantity", typeof(int));
            sales.Columns.Add("Amount", typeof(decimal));
            // A fixed seed makes the quantities and amounts the same on every run.
            var rnd = new Random(1);
            for (int i = 1; i <= 20; i++)
                sales.Rows.Add(i, 1 + i % 3, 1 + i % 2, new DateTime(2024, 1 + i % 12, 1 + i), rnd.Next(1, 10), rnd.Next(100, 1000) / 10m);
            // The parent column comes first, so Products is the master of Sales. Adding a relation
            // also adds constraints on both columns, which the rows above already satisfy.
            ds.Relations.Add("Sales_Products", products.Columns["ProductID"], sales.Columns["ProductID"]);
            ds.Relations.Add("Sales_Regions", regions.Columns["RegionID"], sales.Columns["RegionID"]);
            return ds;
        }
    }
}
