/*
 * Checks the Northwind sample data and the desktop cube built over it. Fill loads all eight tables
 * through their table adapters into one Northwind dataset, either a new one or the one passed in.
 * The data tests call Fill directly. The cube test hooks Fill to BeforeReadDatabase so that
 * activation reads the same dataset NorthwindCube.Define bound to the cube. That test then
 * compares the cube's hierarchies, members and Sales total with values computed straight from the
 * rows.
 */
using System;
using System.Data;
using System.Linq;
using SydeMex.CyriTia.Demo.WPF.Desktop;
using SydeMex.CyriTia.Demo.WPF.Desktop.NorthwindTableAdapters;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Desktop;
using Xunit;

namespace Tests.Demo
{
    public class NorthwindTests
    {
        // The fill CubeProvider.TOLAPCube_BeforeReadDatabase does, in its order (into nwdData when given).
        static Northwind Fill(Northwind nwdData = null)
        {
            // Passing the dataset in matters for the cube test: Define has already bound nwdData,
            // so the handler must fill that same instance and not a fresh one.
            nwdData = nwdData ?? new Northwind();
            new CategoriesTableAdapter().Fill(nwdData.Categories);
            new CustomersTableAdapter().Fill(nwdData.Customers);
            new EmployeesTableAdapter().Fill(nwdData.Employees);
            new Order_DetailsTableAdapter().Fill(nwdData.Order_Details);
            new OrdersTableAdapter().Fill(nwdData.Orders);
            new ProductsTableAdapter().Fill(nwdData.Products);
            new ShippersTableAdapter().Fill(nwdData.Shippers);
            new SuppliersTableAdapter().Fill(nwdData.Suppliers);
            return nwdData;
        }

        [Fact]
        public void AdaptersFillEveryTableWithConsistentKeys()
        {
            Northwind nwdData = Fill();
            foreach (DataTable table in nwdData.Tables)
                Assert.True(table.Rows.Count > 0, table.TableName);
            // Every foreign key finds its parent row.
            foreach (DataRelation relation in nwdData.Relations)
                foreach (DataRow row in relation.ChildTable.Rows)
                    if (!row.IsNull(relation.ChildColumns[0]))
                        Assert.NotNull(row.GetParentRow(relation));
        }

        [Fact]
        public void DataHoldsTheMembersTheExamplesName()
        {
            Northwind nwdData = Fill();
            Assert.Single(nwdData.Shippers.Select("CompanyName = 'Federal Shipping'"));
            Assert.Single(nwdData.Categories.Select("CategoryName = 'Condiments'"));
            Assert.NotEmpty(nwdData.Orders.Select("OrderDate >= #1/1/1998#"));
        }

        [Fact]
        public void FillReplacesEarlierRows()
        {
            Northwind nwdData = Fill();
            // Fill returns the number of rows it loaded. If it appended instead of replacing, a
            // second fill of N rows would leave 2N rows and this equality would fail.
            int count = new OrdersTableAdapter().Fill(nwdData.Orders);
            Assert.Equal(count, nwdData.Orders.Rows.Count);
        }

        // CubeProvider is a WPF control (it can't be made on Mono): the same cube, structure
        // (NorthwindCube.Define) and handlers, over the data filled as in BeforeReadDatabase.
        [Fact]
        public void DesktopCubeActivatesWithTheDimensionsAndMeasuresTheExamplesUse()
        {
            var cube = new TOLAPCube();
            Northwind nwdData = new Northwind();
            NorthwindCube.Define(cube, nwdData);
            // The handlers must be attached before Active turns true below, because activation is
            // when the cube reads its data.
            cube.BeforeReadDatabase += (s, e) => Fill(nwdData);
            cube.OnCalculateField += (s, e) =>
            {
                // Sets each Order Details row's Sales to Quantity × UnitPrice × (1 − Discount),
                // e.g. 10 × 20 × (1 − 0.1) = 180, and each employee's display name to first and
                // last name.
                if (e.ThisTable("Order Details"))
                    e.Row["Sales"] = Convert.ToDouble(e.Row["Quantity"]) * Convert.ToDouble(e.Row["UnitPrice"]) * (1 - Convert.ToDouble(e.Row["Discount"]));
                if (e.ThisTable("Employees"))
                    e.Row["Employee Name"] = e.Row["FirstName"] + " " + e.Row["LastName"];
            };
            cube.Active = true;
            try
            {
                Assert.Equal(new[] { "Sales", "Quantity" }, cube.Measures.Select(m => m.DisplayName));
                // Looks a hierarchy up by display name across all dimensions; Single throws if the
                // name is missing or appears twice.
                Func<string, TCubeHierarchy> h = name => cube.Dimensions.SelectMany(d => d.Hierarchies).Single(x => x.DisplayName == name);
                Assert.Equal(new[] { "Categories", "Products" }, h("Categories-Products").Levels.Select(l => l.DisplayName));
                Assert.Equal(new[] { "Year", "Quarter", "Month" }, h("Date").Levels.Select(l => l.DisplayName));
                Assert.Equal(1998, h("Date").Levels[0].Members.Single(m => m.DisplayName == "1998").BIDate.Year);
                Assert.Contains("Beverages", h("Categories-Products").Levels[0].Members.Select(m => m.DisplayName));
                Assert.Contains("Federal Shipping", h("Shippers").Levels[0].Members.Select(m => m.DisplayName));
                // Both sides are sorted, so the order of members in the level does not matter.
                Assert.Equal(nwdData.Employees.Rows.Cast<DataRow>().Select(r => r["FirstName"] + " " + r["LastName"]).OrderBy(n => n),
                    h("Employee Name").Levels[0].Members.Select(m => m.DisplayName).OrderBy(n => n));
                double sales = nwdData.Order_Details.Rows.Cast<DataRow>().Sum(r =>
                    Convert.ToDouble(r["Quantity"]) * Convert.ToDouble(r["UnitPrice"]) * (1 - Convert.ToDouble(r["Discount"])));
                // Compares to six decimal places, since summing the same doubles in another order
                // can differ in the last bits.
                Assert.Equal(sales, cube.GetMeasureData(cube.Measures.Find("Sales")).Sum(i => (double)i.fValue), 6);
            }
            finally
            {
                // Deactivates the cube even when an assertion above fails.
                cube.Active = false;
            }
        }
    }
}
