/*
 * Shows a Product by Time grid with Warehouse Sales and adds a submenu to the grid's context menu
 * when a data cell is clicked. Init subscribes Grid_GetPopupMenu, which gets the clicked column
 * and row and appends items that describe that cell's address. Clear unsubscribes the handler
 * before the base cleanup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
    class AddingItems : GridExample
    {
        public AddingItems(IView view) : base(view) { }

        public override string DisplayName
        {
            get { return "Adding items to a context menu"; }
        }

        public override string DescriptionFile
        {
            get { return "adding_items_to_a_context_menu.htm"; }
        }

        protected override void Init()
        {
            InitCube();

            try
            {
                this.Grid.BeginUpdate();
                this.Grid.PivotingFirst(this.Grid.Dimensions.FindHierarchy("[Product]"), TLayoutArea.la_Rows);
                this.Grid.PivotingFirst(this.Grid.Dimensions.FindHierarchy("[Time]"), TLayoutArea.la_Columns);
                this.Grid.Measures.Find("[Measures].[Warehouse Sales]").Visible = true;

                this.Grid.GetPopupMenu += new EventHandler<GetPopupMenuEventArgs>(Grid_GetPopupMenu);
            }
            catch { }
            finally
            {
                this.Grid.EndUpdate();
            }
        }

        void Grid_GetPopupMenu(object sender, GetPopupMenuEventArgs e)
        {
            ICell cell = this.Grid.CellSet.Cells(e.Column, e.Row);
            // A null cell leaves the menu unchanged, and so does any cell that is not a data cell.
            if (cell == null) return;

            if (cell.CellType == TCellType.ct_Data)
            {
                IDataCell dc = (IDataCell)cell;

                e.Menu.Items.Add(new Separator());

                MenuItem root = new MenuItem() { Header = "Exploring this cell" };
                e.Menu.Items.Add(root);

                MenuItem mi;

                // The measure item is added only when the address has a measure, and each level of
                // the address then adds one "Level: Member" item. An address with two levels and a
                // measure therefore yields three items under the root.
                if (dc.Address.Measure != null)
                {
                    mi = new MenuItem() { Header = "Measure: " + dc.Address.Measure.DisplayName };
                    root.Items.Add(mi);
                }

                for (int i = 0; i < dc.Address.LevelsCount; i++)
                {
                    mi = new MenuItem();
                    mi.Header = dc.Address.Levels(i).DisplayName + ": " + dc.Address.Members(i).DisplayName;
                    root.Items.Add(mi);
                }
            }
        }

        public override void Clear()
        {
            // A new delegate for the same method and instance compares equal to the one added in
            // Init, so this removes that subscription.
            this.Grid.GetPopupMenu -= new EventHandler<GetPopupMenuEventArgs>(Grid_GetPopupMenu);
            base.Clear();
        }
    }
}
