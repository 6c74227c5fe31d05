/*
 * Shows a Product by Time grid with Warehouse Sales and a Forecasting button that adds two
 * calculated members to Time. The button also subscribes Grid_OnCalcMember, which picks a formula
 * by the calculated member's display name and reads sibling values. It fits them with
 * TEvaluator.LinearTrend and returns a number in ReturnData and text in ReturnValue. Grid_DrawCell
 * is subscribed in Init and bolds cells whose address holds a calculated member. Clear detaches
 * both handlers.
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
    class CalculatedMembers : GridExample
    {
        public CalculatedMembers(IView view) : base(view) { }

        public override string DisplayName
        {
            get { return "Calculated hierarchy members"; }
        }

        public override string DescriptionFile
        {
            get { return "calculated_hierarchy_members.htm"; }
        }

        protected override IList<Control> MakeContextControls()
        {
            Button b = new Button() { Content = "Forecasting" };
            b.Click += new RoutedEventHandler(button_Click);
            return new Control[] { b };
        }

        protected override void Init()
        {
            InitCube();
            try
            {
                this.Grid.BeginUpdate();

                THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Time]");
                Ht.InitHierarchy(-1);
                this.Grid.PivotingFirst(this.Grid.Dimensions.FindHierarchy("[Product]"), TLayoutArea.la_Rows);
                this.Grid.PivotingFirst(Ht, TLayoutArea.la_Columns);
                // Rebuild makes the cell set match the new pivot before the cell at [1, 0] is
                // read. If that cell is not a member cell, the cast throws, the empty catch
                // absorbs it, and EndUpdate still runs.
                this.Grid.CellSet.Rebuild();

                IMemberCell mc = (IMemberCell)this.Grid.CellSet[1, 0];

                mc.DrillAction(TPossibleDrillActions.MemberUp);

                this.Grid.Measures.Find("[Measures].[Warehouse Sales]").Visible = true;
                this.Grid.DrawCell += new EventHandler<DrawCellEventArgs>(Grid_DrawCell);
            }
            catch { }
            finally
            {
                this.Grid.EndUpdate();
            }
        }

        /// <summary>
        /// The button disables itself first, so a second click cannot add the members or the
        /// handler again.
        /// </summary>
        void button_Click(object sender, RoutedEventArgs e)
        {
            ((Button)sender).IsEnabled = false;

            this.Grid.BeginUpdate();
            // The handler is attached before the members are created, so it is in place when they
            // are first evaluated.
            this.Grid.OnCalcMember += new EventHandler<TCalcMemberArgs>(Grid_OnCalcMember);

            THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Time]");
            Ht.InitHierarchy(-1);

            // Both members are created on Levels[0], with no parent member and the cmpAfter
            // position.
            Ht.CreateCalculatedMember("1998 January forecasted", "", Ht.Levels[0], null, TCustomMemberPosition.cmpAfter);
            Ht.CreateCalculatedMember("1998 Q1 forecasted", "", Ht.Levels[0], null, TCustomMemberPosition.cmpAfter);

            this.Grid.EndUpdate();
        }

        void Grid_OnCalcMember(object Sender, TCalcMemberArgs e)
        {
            // Monthly forecast: reads the twelve siblings named "1" to "12", counts a missing
            // value as 0.0, and returns a + b * 12. For example, a = 100 and b = 5 give 160, shown
            // as "160.00"; a result of exactly 0 leaves the text null.
            if (e.Evaluator.CalculatedMembers[0].DisplayName == "1998 January forecasted")
            {
                double[] data = new double[12];
                THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Time]");
                for (int i = 1; i <= 12; i++)
                {
                    object O = e.Evaluator.SiblingValue(new TMember[] { Ht.FindMemberByName(i.ToString()) });
                    data[i - 1] = (O == null) ? 0.0 : Convert.ToDouble(O);
                }
                double a, b;
                TEvaluator.LinearTrend(data, out a, out b);
                e.ReturnData = a + b * 12;
                e.ReturnValue = (a + b * 12).ToString("#,0.00");
                if (a + b * 12 == 0) e.ReturnValue = null;
            }

            // Same forecast over the four siblings named "Q1" to "Q4", evaluated as a + b * 4.
            if (e.Evaluator.CalculatedMembers[0].DisplayName == "1998 Q1 forecasted")
            {
                double[] data = new double[4];
                THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Time]");
                for (int i = 1; i <= 4; i++)
                {
                    object O = e.Evaluator.SiblingValue(new TMember[] { Ht.FindMemberByName("Q" + i.ToString()) });
                    data[i - 1] = (O == null) ? 0.0 : Convert.ToDouble(O);
                }
                double a, b;
                TEvaluator.LinearTrend(data, out a, out b);
                e.ReturnData = a + b * 4;
                e.ReturnValue = (a + b * 4).ToString("#,0.00");
                if (a + b * 4 == 0) e.ReturnValue = null;
            }

            // ReturnData is a + b * 12 minus the first month's value. The text is "positive" only
            // when that difference is above zero, so a difference of exactly 0 is labelled
            // "negative".
            if (e.Evaluator.CalculatedMembers[0].DisplayName == "Trend")
            {
                double[] data = new double[12];
                THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Time]");
                for (int i = 1; i <= 12; i++)
                {
                    object O = e.Evaluator.SiblingValue(new TMember[] { Ht.FindMemberByName(i.ToString()) });
                    data[i - 1] = (O == null) ? 0.0 : Convert.ToDouble(O);
                }
                double a, b;
                TEvaluator.LinearTrend(data, out a, out b);
                e.ReturnValue = (Math.Sign(a + b * 12 - data[0]) == 1) ? "positive" : "negative";
                e.ReturnData = a + b * 12 - data[0];
            }

            if (e.Evaluator.CalculatedMembers[0].DisplayName == "Trend, °")
            {
                double[] data = new double[12];
                THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Time]");
                for (int i = 1; i <= 12; i++)
                {
                    object O = e.Evaluator.SiblingValue(new TMember[] { Ht.FindMemberByName(i.ToString()) });
                    data[i - 1] = (O == null) ? 0.0 : Convert.ToDouble(O);
                }
                double a, b;
                TEvaluator.LinearTrend(data, out a, out b);
                // A zero first month would divide by zero below, so both outputs are cleared
                // instead.
                if (data[0] == 0)
                {
                    e.ReturnValue = null;
                    e.ReturnData = null;
                    return;
                }
                // The relative change is turned into an angle in degrees; for example, a change
                // equal to data[0] gives atan(1), shown as "45.0°".
                double at = Math.Atan((a + b * 12 - data[0]) / data[0]) * 180.0 / Math.PI;
                e.ReturnValue = at.ToString("0.0") + "°";
                e.ReturnData = at;
            }
        }

        void Grid_DrawCell(object sender, DrawCellEventArgs e)
        {
            SydeMex.CyriTia.WPF.ICubeAddress addr = null;
            ICell cell = e.Cell.OLAPCell;
            if (cell == null) return;
            // Template and specific cells are skipped. Member and data cells supply their address;
            // any other cell type leaves addr null and is skipped as well.
            if (cell.CellType == TCellType.ct_Template) return;
            if (cell.CellType == TCellType.ct_Specific) return;
            if (cell.CellType == TCellType.ct_Member) addr = ((IMemberCell)cell).Address;
            if (cell.CellType == TCellType.ct_Data) addr = ((IDataCell)cell).Address;
            if (addr == null) return;
            // One calculated member at any level of the address is enough to make the cell bold.
            for (int i = 0; i < addr.LevelsCount; i++)
            {
                if (addr.Members(i).MemberType == TMemberType.mt_Calculated)
                {
                    e.Cell.FontWeight = FontWeights.Bold;
                }
            }
        }

        public override void Clear()
        {
            this.Grid.DrawCell -= Grid_DrawCell;
            this.Grid.OnCalcMember -= Grid_OnCalcMember;
            base.Clear();
        }
    }
}
