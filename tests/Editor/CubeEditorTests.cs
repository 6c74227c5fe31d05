/*
 * Tests the cube structure editor on small hand-made datasets. AutoFillCubeStructure builds
 * measures and dimensions from the fact table and its related tables. RunEditor opens the editor
 * dialog modally and runs a test action from the message loop once the dialog is visible. The
 * action edits through the editor's Manager and presses toolbar buttons through Click, and it must
 * close the dialog. Structure turns the cube into a compact string, so a state can be saved and
 * compared before and after edits.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Desktop;
using SydeMex.WinForms.Desktop;
using Xunit;

namespace Tests.Editor
{
    // Needs a display: run under xvfb-run.
    public class CubeEditorTests
    {
        /// <summary>
        /// Builds two tables with one row each: Regions as the parent and Sales as the fact table,
        /// linked to it by RegionID.
        /// </summary>
        static TOLAPCube NewCube()
        {
            var ds = new DataSet();
            DataTable regions = ds.Tables.Add("Regions");
            regions.Columns.Add("RegionID", typeof(int));
            regions.Columns.Add("Region", typeof(string));
            regions.Rows.Add(1, "North");
            DataTable sales = ds.Tables.Add("Sales");
            sales.Columns.Add("SaleID", typeof(int));
            sales.Columns.Add("RegionID", typeof(int));
            sales.Columns.Add("Seller", typeof(string));
            sales.Columns.Add("Amount", typeof(decimal));
            sales.Rows.Add(1, 1, "Ann", 10m);
            ds.Relations.Add(regions.Columns["RegionID"], sales.Columns["RegionID"]);
            return new TOLAPCube { DataSet = ds, FactTableName = "Sales" };
        }

        /// <summary>
        /// Gives the measures' source fields, then '|', then each dimension as name:display fields
        /// joined by '+', with dimensions separated by ','. For the auto-filled NewCube this is
        /// Amount|Sales:Seller,Regions:Region.
        /// </summary>
        static string Structure(TOLAPCube cube)
        {
            return string.Join(",", cube.Measures.Select(m => m.SourceField)) + "|" + string.Join(",",
                cube.Dimensions.Select(d => d.DisplayName + ":" + string.Join("+", d.Hierarchies.Select(h => h.DisplayField))));
        }

        /// <summary>
        /// Walks the control tree depth first and clicks the item with that name on any ToolStrip
        /// it finds; a name that is on no ToolStrip does nothing.
        /// </summary>
        static void Click(Control c, string name)
        {
            foreach (Control ch in c.Controls)
            {
                var ts = ch as ToolStrip;
                if (ts != null && ts.Items.ContainsKey(name)) { ts.Items[name].PerformClick(); return; }
                Click(ch, name);
            }
        }

        /// <summary>Opens the editor and runs the action once it is shown; the action must close it.</summary>
        static DialogResult RunEditor(TOLAPCube cube, Action<TCubeEditor> action)
        {
            Exception error = null;
            using (var editor = new TCubeEditor(cube))
            {
                // BeginInvoke defers the action until the Shown handler has returned, so the
                // action runs inside the dialog's message loop. A failure is stored and the editor
                // closed, since otherwise ShowEditor would never return.
                editor.Shown += (s, e) => editor.BeginInvoke((MethodInvoker)delegate
                {
                    try { action(editor); }
                    catch (Exception ex) { error = ex; editor.Close(); }
                });
                // Blocks until the dialog closes; a stored failure is then rethrown, wrapped, on
                // the test thread.
                DialogResult result = editor.ShowEditor();
                if (error != null) throw new Exception("in editor", error);
                return result;
            }
        }

        [Fact]
        public void AutoFill_BuildsMeasuresAndDimensions_WithoutIgnoredFields()
        {
            TOLAPCube cube = NewCube();
            // SaleID is ignored and RegionID serves only as the join key. The decimal Amount
            // therefore becomes the one measure, Seller a hierarchy of the Sales dimension, and
            // Region one of Regions.
            TCubeEditor.AutoFillCubeStructure(cube, "Sales", new[] { "SaleID" });
            Assert.Equal("Amount|Sales:Seller,Regions:Region", Structure(cube));
        }

        [Fact]
        public void AutoFill_AttributeHierarchy_HasOneMemberPerValue()
        {
            var ds = new DataSet();
            DataTable emp = ds.Tables.Add("Employees");
            emp.Columns.Add("EmpID", typeof(int));
            emp.Columns.Add("Name", typeof(string));
            emp.Columns.Add("Dept", typeof(string));
            emp.Rows.Add(1, "Ann", "R&D");
            emp.Rows.Add(2, "Bob", "Sales");
            emp.Rows.Add(3, "Cid", "Sales");
            DataTable orders = ds.Tables.Add("Orders");
            foreach (string c in new[] { "OrderID", "EmpID", "Units" }) orders.Columns.Add(c, typeof(int));
            orders.Columns.Add("Freight", typeof(double));
            // Creates three orders, one per employee. The three employees have only two distinct
            // Dept values, so the Dept level should have two members, not three.
            for (int i = 1; i <= 3; i++) orders.Rows.Add(i, i, i, 1.5);
            ds.Relations.Add(emp.Columns["EmpID"], orders.Columns["EmpID"]);
            var cube = new TOLAPCube { DataSet = ds, FactTableName = "Orders" };
            TCubeEditor.AutoFillCubeStructure(cube, "Orders", new[] { "OrderID" });
            cube.Active = true;
            var dept = cube.Dimensions.Find("Employees").Hierarchies.First(h => h.DisplayName == "Dept");
            Assert.Equal(new[] { "R&D", "Sales" }, dept.Levels[0].Members.Select(m => m.DisplayName).OrderBy(n => n));
            cube.Active = false;
        }

        [Fact]
        public void ManagerRemoveDimension_ThenUndo_RestoresStructure()
        {
            TOLAPCube cube = NewCube();
            TCubeEditor.AutoFillCubeStructure(cube, "Sales", new[] { "SaleID" });
            string before = Structure(cube);
            string afterRemove = null, afterUndo = null;
            RunEditor(cube, ed =>
            {
                // The Regions dimension is removed through the manager and then restored by the
                // toolbar Undo, which must give back the first Structure string exactly; OK then
                // closes the dialog.
                ed.Manager.RemoveDimention(ed, new TManagerArgs(cube.Dimensions.First(d => d.DisplayName == "Regions")));
                afterRemove = Structure(cube);
                Click(ed, "tsbUndo");
                afterUndo = Structure(cube);
                Click(ed, "tsbOK");
            });
            Assert.Equal("Amount|Sales:Seller", afterRemove);
            Assert.Equal(before, afterUndo);
        }

        [Fact]
        public void Editor_Cancel_LeavesCubeAsItWas()
        {
            TOLAPCube cube = NewCube();
            TCubeEditor.AutoFillCubeStructure(cube, "Sales", new[] { "SaleID" });
            string before = Structure(cube);
            DialogResult result = RunEditor(cube, ed =>
            {
                // The removal applies to the cube at once, leaving one of the two dimensions, yet
                // Cancel must restore the structure the cube had before the editor opened.
                ed.Manager.RemoveDimention(ed, new TManagerArgs(cube.Dimensions[0]));
                Assert.Single(cube.Dimensions);
                Click(ed, "tsbCancel");
            });
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal(before, Structure(cube));
        }

        [Fact]
        public void Editor_OnActiveCube_LeavesItActiveWhenClosed()
        {
            TOLAPCube cube = NewCube();
            TCubeEditor.AutoFillCubeStructure(cube, "Sales", new[] { "SaleID" });
            cube.Active = true;
            // Cancel must not leave a cube that was active before editing deactivated.
            RunEditor(cube, ed => Click(ed, "tsbCancel"));
            Assert.True(cube.Active);
            cube.Active = false;
        }
    }
}
