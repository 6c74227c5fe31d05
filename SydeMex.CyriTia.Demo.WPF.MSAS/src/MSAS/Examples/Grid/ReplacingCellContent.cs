/*
 * Shows the Time hierarchy on rows with Warehouse Sales and expands two of its levels. A button
 * swaps numeric month captions for month names by subscribing Grid_DrawCell and rebuilding the
 * cell set. Clear unsubscribes that handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
    class ReplacingCellContent : GridExample
    {
        public ReplacingCellContent(IView view) : base(view) { }

        public override string DisplayName
        {
            get { return "Replacing cell content"; }
        }

        public override string DescriptionFile
        {
            get { return "replacing_cell_content.htm"; }
        }

        protected override IList<Control> MakeContextControls()
        {
            Button b = new Button() { Content = "Change month representation" };
            b.Click += new RoutedEventHandler(button_Click);
            return new Control[] { b };
        }

        protected override void Init()
        {
            InitCube();

            try
            {
                this.Grid.BeginUpdate();
                this.Grid.PivotingFirst(this.Grid.Dimensions.FindHierarchy("[Time]"), TLayoutArea.la_Rows);
                this.Grid.Measures.Find("[Measures].[Warehouse Sales]").Visible = true;
                // Rebuild runs before each cell lookup so that the lookup sees the layout after
                // the previous change. A cell that is not an ILevelCell gives null, the next call
                // throws, and the empty catch skips the rest while EndUpdate still runs.
                this.Grid.CellSet.Rebuild();

                ILevelCell lv = this.Grid.CellSet.Cells(0, 1) as ILevelCell;
                lv.ExpandAllNodes(TPossibleDrillActions.MemberUp);

                this.Grid.CellSet.Rebuild();

                lv = this.Grid.CellSet.Cells(0, 2) as ILevelCell;
                lv.ExpandAllNodes(TPossibleDrillActions.MemberUp);
            }
            catch { }
            finally
            {
                this.Grid.EndUpdate();
            }
        }

        void button_Click(object sender, RoutedEventArgs e)
        {
            ((Button)sender).IsEnabled = false;
            this.Grid.DrawCell += Grid_DrawCell;
            // Rebuilding after subscribing makes the cells draw again, so the new captions appear
            // at once.
            this.Grid.CellSet.Rebuild();
        }

        void Grid_DrawCell(object sender, DrawCellEventArgs e)
        {
            ICell cell = e.Cell.OLAPCell;
            if (cell == null) return;
            if (cell.CellType != TCellType.ct_Member) return;
            IMemberCell mc = (IMemberCell)cell;
            if (mc.Member == null) return;
            int i;
            // Only members of a level named "Month" whose caption parses as an integer are
            // replaced. The year 2005 only anchors the date, so "3" becomes March's name in the
            // current culture; a number outside 1 to 12 makes the DateTime constructor throw.
            if ((mc.Member.Level.DisplayName == "Month") && (int.TryParse(mc.Member.DisplayName, out i)))
            {
                DateTime dt = new DateTime(2005, i, 1);
                e.Cell.Content = dt.ToString("MMMM");
            }
        }

        public override void Clear()
        {
            this.Grid.DrawCell -= Grid_DrawCell;
            base.Clear();
        }
    }
}
