/*
 * Shows a grid with product categories and dates on rows, Sales and Quantity as visible measures,
 * and a custom rank show mode on Sales. Init subscribes Grid_OnShowMeasure and builds the layout
 * in one batched update. The grid then calls the handler to produce values for the rank mode, and
 * Clear detaches the handler before base cleanup. Init and Clear must alternate, or the handler is
 * attached more than once and runs once per attachment.
 */
using SydeMex.CyriTia.Demo.WPF.Common;
using System;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class MeasureModes : GridExample
    {
        public MeasureModes(IView view) : base(view)
        {
        }

        public override string DisplayName
        {
            get
            {
                return "Measures and measure view modes";
            }
        }

        public override string DescriptionFile
        {
            get
            {
                return "d_measures_and_measure_view_mod2.htm";
            }
        }

        protected override void Init()
        {
            this.InitCube();

            this.Grid.OnShowMeasure += new EventHandler<TShowMeasureArgs>(Grid_OnShowMeasure);
	
	        this.Grid.BeginUpdate();
	        try
	        {
	            var h = this.Grid.Dimensions.FindHierarchyByDisplayName("Categories-Products");
	            if (h != null)
	            {
	                this.Grid.PivotingLast(h, TLayoutArea.laRow);
	            }
	            h = this.Grid.Dimensions.FindHierarchyByDisplayName("Date");
	            if (h != null)
	            {
	                this.Grid.PivotingLast(h, TLayoutArea.laRow);
	            }
	            TMeasure m = this.Grid.Measures.FindByDisplayName("Sales");
	            if (m != null)
	                m.Visible = true;
	            if (m != null)
	            {
	                m.ShowModes[2].Visible = true;
	                // Reuses an existing rank mode found under either name and adds a "Rank by
	                // row" mode only when neither name is found.
	                TMeasureShowMode modeByRow = m.ShowModes.Find("Rank by row");
	                if (modeByRow == null)
	                    modeByRow = m.ShowModes.Find("Row rank");
	                if (modeByRow == null)
	                    modeByRow = m.ShowModes.Add("Rank by row");
	                if (modeByRow != null)
	                    modeByRow.Visible = true;
	            }

	            m = this.Grid.Measures.FindByDisplayName("Quantity");
	            if (m != null)
	                m.Visible = true;
	        }
	        catch
	        {
	
	        }
	        finally
	        {
	            this.Grid.EndUpdate();
	        }
        }

        /// <summary>
        /// Only the show mode captioned exactly "Rank by row" is handled, using a case-sensitive
        /// ordinal match, and other modes keep their default output. The rank is 1 plus the number
        /// of row siblings whose value is greater than this cell's, so ties share a rank. For
        /// example, a value of 50 with siblings 80, 50 and 20 gets rank 2.
        /// </summary>
        void Grid_OnShowMeasure(object Sender, TShowMeasureArgs EventArgs)
        {
            if (String.Equals(EventArgs.ShowMode.Caption, "Rank by row", StringComparison.Ordinal))
            {
                // Blank output is set first, so cells whose data is not IComparable, including
                // null data, show nothing.
                EventArgs.ReturnValue = "";
                if (!(EventArgs.OriginalData is IComparable))
                    return;
                int rank = 1;
                IComparable curVal = EventArgs.OriginalData as IComparable;
                for (int index = 0; index < EventArgs.RowSiblings.Count; index++)
                {
                    // A comparison that throws, for example against a sibling value of an
                    // incompatible type, is ignored, so that sibling does not raise the rank.
                    try
                    {
                        if (curVal.CompareTo(EventArgs.Evaluator.SiblingValue(EventArgs.RowSiblings[index])) < 0)
                            rank++;
                    }
                    catch
                    {
                    }
                }
                EventArgs.ReturnValue = rank.ToString();
                EventArgs.ReturnData = rank;
            }
        }

        public override void Clear()
        {
            this.Grid.OnShowMeasure -= new EventHandler<TShowMeasureArgs>(Grid_OnShowMeasure);
            base.Clear();
        }
    }
}
