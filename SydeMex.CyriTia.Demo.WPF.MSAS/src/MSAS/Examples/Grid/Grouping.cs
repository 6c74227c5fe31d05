/*
 * Shows Sales Count by Education Level and offers a button that merges three education-level
 * members into one group member. The button disables itself, so the group is created at most once.
 * It then drills the new group's cell down a level so its contents show in the grid.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
    class Grouping : GridExample
    {
        public Grouping(IView view) : base(view) { }

        public override string DisplayName
        {
            get { return "Grouping of hierarchy members"; }
        }

        public override string DescriptionFile
        {
            get { return "grouping_of_hierarchy_members.htm"; }
        }

        protected override IList<Control> MakeContextControls()
        {
            Button b = new Button() { Content = "Group education levels" };
            b.Click += new RoutedEventHandler(button_Click);
            return new Control[] { b };
        }

        protected override void Init()
        {
            InitCube();
            try
            {
                this.Grid.BeginUpdate();
                this.Grid.PivotingFirst(this.Grid.Dimensions.FindHierarchy("[Education Level]"), TLayoutArea.la_Rows);
                this.Grid.Measures.Find("[Measures].[Sales Count]").Visible = true;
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

            THierarchy Ht = this.Grid.Dimensions.FindHierarchy("[Education Level]");

            TMember m1 = Ht.FindMemberByName("High School Degree");
            TMember m2 = Ht.FindMemberByName("Partial High School");
            TMember m3 = Ht.FindMemberByName("Partial College");

            // CreateGroup places "Primary Level" with cmpAfter and takes the three members found
            // by name. FindMember then locates the group's cell in the cell set, so LevelDown can
            // be applied to that cell.
            TGroupMember gm = Ht.CreateGroup("Primary Level", TCustomMemberPosition.cmpAfter, new TMember[] { m1, m2, m3 });
            this.Grid.CellSet.FindMember(gm).DrillAction(TPossibleDrillActions.LevelDown);
        }
    }
}
