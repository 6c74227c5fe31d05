/*
 * Builds a small OLAP cube in code over a DataSet of products, regions and sales. Measures and
 * hierarchies are added before Active is set to true, and each test sets it back to false at the
 * end. The tests check the dimensions, members, measures and fact records that activation builds,
 * plus a calculated measure, save and load, a parent-child level, and refusal of an empty fact
 * table name. TIndexTree and TDataSet table naming are also exercised on their own.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Desktop;
using Xunit;

namespace Tests.Cube
{
    public class CubeTests
    {
        // Facts: (product, region, Qty, Price). Plums has no sales.
        static DataSet Data()
        {
            var ds = new DataSet();
            var p = ds.Tables.Add("Products");
            p.Columns.Add("ProductID", typeof(int));
            p.Columns.Add("Name", typeof(string));
            p.Rows.Add(1, "Apples");
            p.Rows.Add(2, "Pears");
            p.Rows.Add(3, "Plums");
            var r = ds.Tables.Add("Regions");
            r.Columns.Add("RegionID", typeof(int));
            r.Columns.Add("Region", typeof(string));
            r.Rows.Add(10, "North");
            r.Rows.Add(20, "South");
            var s = ds.Tables.Add("Sales");
            s.Columns.Add("ProductID", typeof(int));
            s.Columns.Add("RegionID", typeof(int));
            s.Columns.Add("Qty", typeof(int));
            s.Columns.Add("Price", typeof(double));
            // Apples North sells 5 + 7 = 12, Pears North 1, Apples South 3 and Pears South 2. Qty
            // × Price per row is 10, 17.5, 4, 6 and 6.
            s.Rows.Add(1, 10, 5, 2.0);
            s.Rows.Add(1, 10, 7, 2.5);
            s.Rows.Add(2, 10, 1, 4.0);
            s.Rows.Add(1, 20, 3, 2.0);
            s.Rows.Add(2, 20, 2, 3.0);
            // These relations join each sales row to its product and region through the ID
            // columns.
            ds.Relations.Add(p.Columns["ProductID"], s.Columns["ProductID"]);
            ds.Relations.Add(r.Columns["RegionID"], s.Columns["RegionID"]);
            return ds;
        }

        static TOLAPCube Cube()
        {
            var cube = new TOLAPCube { DataSet = Data(), FactTableName = "Sales" };
            foreach (string field in new[] { "Qty", "Price" })
                AddMeasure(cube, field).SourceField = field;
            // One dimension per lookup table, showing Name or Region and keyed by the ID column
            // that the relations use.
            AddHierarchy(cube, "Products", "Name", "ProductID");
            AddHierarchy(cube, "Regions", "Region", "RegionID");
            return cube;
        }

        static TCubeMeasure AddMeasure(TOLAPCube cube, string name)
        {
            var m = new TCubeMeasure();
            m.Init(cube);
            m.DisplayName = name;
            cube.Measures.Add(m);
            return m;
        }

        static void AddHierarchy(TOLAPCube cube, string table, string display, string id)
        {
            var h = new TCubeHierarchy();
            // The dimension is named after the table, which is where the names "Products" and
            // "Regions" in the first test come from. The hierarchy is tied to it here and only
            // added to its Hierarchies at the end.
            h.Init(cube.AddDimension(table));
            h.DisplayName = display;
            h.DataTable = table;
            h.DisplayField = display;
            h.IDField = id;
            h.Origin = THierarchyOrigin.hoAttribute;
            h.Dimension.Hierarchies.Add(h);
        }

        static string[] Members(TCyriTia cube, string dimension)
        {
            // Sorted by name, so the test doesn't depend on the order the cube lists members in.
            return cube.Dimensions.Find(dimension).Hierarchies[0].Levels[0].Members
                .Select(m => m.DisplayName).OrderBy(n => n).ToArray();
        }

        static string MembersOf(TOLAPCube cube, int record)
        {
            // A record's members joined by "|" in dimension order: product, then region, as in
            // "Apples|North".
            return string.Join("|", cube.InternalFactTable.fRecords[record].fMembers.Select(m => m.DisplayName));
        }

        [Fact]
        public void ActiveCubeHoldsDimensionsMembersAndMeasuresFromTheData()
        {
            var cube = Cube();
            cube.Active = true;
            Assert.Equal(new[] { "Products", "Regions" }, cube.Dimensions.Select(d => d.DisplayName));
            // Plums has a product row but no sales, and it doesn't appear as a member.
            Assert.Equal(new[] { "Apples", "Pears" }, Members(cube, "Products"));
            Assert.Equal(new[] { "North", "South" }, Members(cube, "Regions"));
            Assert.Equal(new[] { "[Measures].[Qty]", "[Measures].[Price]" }, cube.Measures.Select(m => m.UniqueName));
            // One fact record per sales row.
            Assert.Equal(5, cube.InternalFactTable.fRecords.Count);
            cube.Active = false;
        }

        [Fact]
        public void OnCalculateFieldFillsACalculatedMeasure()
        {
            var cube = Cube();
            var total = AddMeasure(cube, "Total");
            // Total has no SourceField. Its value comes from OnCalculateField, which is raised per
            // row during activation.
            total.CalculatedByRows = true;
            cube.OnCalculateField += (sender, e) =>
            {
                // ThisTable restricts the calculation to sales rows, the only rows that have Qty
                // and Price.
                if (e.ThisTable("Sales"))
                    e.Row["Total"] = Convert.ToInt32(e.Row["Qty"]) * Convert.ToDouble(e.Row["Price"]);
            };
            cube.Active = true;
            // The five row products add to 43.5.
            Assert.Equal(10 + 17.5 + 4 + 6 + 6, cube.GetMeasureData(total).Sum(i => (double)i.fValue));
            cube.Active = false;
        }

        [Fact]
        public void FactValuesOfAMemberPairAddUpToTheMatchingRows()
        {
            var cube = Cube();
            cube.Active = true;
            var qty = cube.GetMeasureData(cube.Measures.Find("Qty"));
            // Both Apples|North records, 5 and 7, add to 12. Pears|South has the single record 2.
            Assert.Equal(12, qty.Where(i => MembersOf(cube, i.fRowIndex) == "Apples|North").Sum(i => Convert.ToInt32(i.fValue)));
            Assert.Equal(2, qty.Where(i => MembersOf(cube, i.fRowIndex) == "Pears|South").Sum(i => Convert.ToInt32(i.fValue)));
            cube.Active = false;
        }

        [Fact]
        public void SavedCubeReadsBackTheSame()
        {
            var cube = Cube();
            cube.Active = true;
            var stream = new MemoryStream();
            // The cube is saved while active, and the loaded copy comes back active without
            // setting Active.
            cube.SaveToStream(stream);
            stream.Position = 0;
            var copy = new TOLAPCube();
            copy.LoadFromStream(stream);
            Assert.True(copy.Active);
            Assert.Equal("Sales", copy.FactTableName);
            Assert.Equal(cube.Measures.Select(m => m.UniqueName), copy.Measures.Select(m => m.UniqueName));
            Assert.Equal(Members(cube, "Products"), Members(copy, "Products"));
            Assert.Equal(cube.FLevelsList.Select(l => l.UniqueName), copy.FLevelsList.Select(l => l.UniqueName));
            Assert.Equal(Enumerable.Range(0, 5).Select(i => MembersOf(cube, i)), Enumerable.Range(0, 5).Select(i => MembersOf(copy, i)));
            // fMeasures[1] is Price, so the per-record values must match in record order.
            Assert.Equal(cube.InternalFactTable.fRecords.Select(r => r.fMeasures[1]), copy.InternalFactTable.fRecords.Select(r => r.fMeasures[1]));
            cube.Active = false;
            copy.Active = false;
        }

        [Fact]
        public void ParentFieldMakesAParentChildLevelThatSavingKeeps()
        {
            var ds = new DataSet();
            var e = ds.Tables.Add("Staff");
            e.Columns.Add("EmpID", typeof(int));
            e.Columns.Add("Name", typeof(string));
            e.Columns.Add("Boss", typeof(int));
            // Rows come as Cid, Ann, Bob, with Cid before his boss. Ann's DBNull Boss makes her
            // the root.
            e.Rows.Add(3, "Cid", 2);
            e.Rows.Add(1, "Ann", DBNull.Value);
            e.Rows.Add(2, "Bob", 1);
            var s = ds.Tables.Add("Sales");
            s.Columns.Add("EmpID", typeof(int));
            s.Columns.Add("Qty", typeof(int));
            s.Rows.Add(3, 5);
            ds.Relations.Add(e.Columns["EmpID"], s.Columns["EmpID"]);
            var cube = new TOLAPCube { DataSet = ds, FactTableName = "Sales" };
            AddMeasure(cube, "Qty").SourceField = "Qty";
            AddHierarchy(cube, "Staff", "Name", "EmpID");
            // The parent column is set on the hierarchy before activation.
            cube.Dimensions[0].Hierarchies[0].ParentField = "Boss";
            cube.Active = true;
            var copy = new TOLAPCube();
            var stream = new MemoryStream();
            cube.SaveToStream(stream);
            stream.Position = 0;
            copy.LoadFromStream(stream);
            // The same parent links are expected in the original and in the loaded copy, so saving
            // keeps the parent-child level. The member order is Ann, Bob, Cid here, not the row
            // order.
            foreach (TOLAPCube c in new[] { cube, copy })
                Assert.Equal(new[] { "Ann:", "Bob:Ann", "Cid:Bob" }, c.Dimensions[0].Hierarchies[0].Levels[0].Members
                    .Select(m => m.DisplayName + ":" + (m.Parent == null ? "" : m.Parent.DisplayName)));
            // The only sale belongs to Cid.
            Assert.Equal("Cid", MembersOf(cube, 0));
            cube.Active = false;
            copy.Active = false;
        }

        // An index tree over a table of an unattached data set, with small pages so that keys
        // split leaves and inner pages.
        static TIndexTree IndexTree(TDataSet ds, out TDataIndex index)
        {
            // The dataset directory has to exist before the tree opens its files. Each test
            // deletes it at the end.
            ds.fWorkingDirectory.CreateDatasetDirectory();
            index = new TDataIndex("Key") { fTable = ds.Tables.Add("Rows"), fOrdinal = 0 };
            var tree = new TIndexTree(index, 128);
            tree.Open();
            return tree;
        }

        [Fact]
        public void IndexTreeFindsEveryKeyInsertedInMixedOrder()
        {
            var ds = new TDataSet(null);
            TDataIndex index;
            var tree = IndexTree(ds, out index);
            // A fixed seed makes the shuffle of the 600 keys the same on every run.
            var rnd = new Random(1);
            int[] keys = Enumerable.Range(0, 600).OrderBy(i => rnd.Next()).ToArray();
            foreach (int k in keys)
                tree.Insert("k" + k.ToString("D4"), (uint)k);
            TBookmark found;
            // Fails if any key is not found or is found with the wrong value.
            Assert.DoesNotContain(keys, k => !tree.LocateKey("k" + k.ToString("D4"), out found) || found.fValue != k);
            // The index files are closed before their directory is deleted.
            index.CloseFiles();
            ds.fWorkingDirectory.DeleteDatasetDirectory();
        }

        [Fact]
        public void IndexTreeFlushedBeforeOpeningStillTakesKeys()
        {
            var ds = new TDataSet(null);
            TDataIndex index;
            var tree = IndexTree(ds, out index);
            // Close and then Flush run on a freshly opened, empty tree. Reopening must still leave
            // it able to insert and find a key.
            tree.Close();
            tree.Flush();
            tree.Open();
            tree.Insert("a", 7);
            TBookmark found;
            Assert.True(tree.LocateKey("a", out found));
            Assert.Equal(7u, found.fValue);
            index.CloseFiles();
            ds.fWorkingDirectory.DeleteDatasetDirectory();
        }

        [Fact]
        public void UnnamedTablesGetGeneratedNames()
        {
            var tables = new TDataSet(null).Tables;
            // "Table0" is taken by name. An unnamed Add then gets "Table1", which the indexer
            // finds as the same table.
            tables.Add("Table0");
            TDataTable t = tables.Add();
            Assert.Equal("Table1", t.TableName);
            Assert.Same(t, tables["Table1"]);
            Assert.Equal(2, tables.Count);
        }

        [Fact]
        public void EmptyFactTableNameIsRefused()
        {
            var cube = Cube();
            // Activating with an empty fact table name throws OlapCubeException with this message
            // and leaves the cube inactive.
            cube.FactTableName = "";
            var e = Assert.Throws<OlapCubeException>(() => cube.Active = true);
            Assert.Equal("No source table is set.", e.Message);
            Assert.False(cube.Active);
        }
    }
}
