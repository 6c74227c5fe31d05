/*
 * Adds a button that relabels year member cells in a grid of dates showing Sales and Quantity.
 * Init only builds the layout. The DrawCell handler is attached by the button's click rather than
 * by Init, and the click then rebuilds the cell set. Clear detaches that handler before base
 * cleanup.
 */
using SydeMex.CyriTia.Demo.WPF.Common;
using System;
using System.Collections.Generic;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Controls;
using System.Windows;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class ReplaceCellsContent : GridExample
    {
        public ReplaceCellsContent(IView view) : base(view)
        {
        }

        public override string DisplayName
        {
            get
            {
                return "Replacing Cell Content";
            }
        }

        public override string DescriptionFile
        {
            get
            {
                return "d_replacing_cell_content.htm";
            }
        }
        /// <summary>
        /// Supplies a single button as this example's context control.
        /// </summary>
        protected override IList<Control> MakeContextControls()
        {
            var btn = new Button() { Content = "Replace cells content" };
            btn.Click += new RoutedEventHandler(button_Click);
            return new Control[] { btn };
        }


    protected override void Init()
    {
	    this.InitCube();
	    
	    this.Grid.BeginUpdate();
	    try
	    {
	        THierarchy h = this.Grid.Dimensions.FindHierarchyByDisplayName("Date");
	        if (h != null)
	            this.Grid.PivotingFirst(h, TLayoutArea.laRow);
	        TMeasure m = this.Grid.Measures.FindByDisplayName("Sales");
	        if (m != null)
	            m.Visible = true;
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
        /// Disabling the button keeps a second click from attaching the handler again, which would
        /// make it run twice per cell.
        /// </summary>
        void button_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            this.Grid.DrawCell += new EventHandler<DrawCellEventArgs>(Grid_DrawCell);
            this.Grid.CellSet.Rebuild();
        }

        void Grid_DrawCell(object sender, DrawCellEventArgs e)
        {
            var c = e.Cell.OLAPCell;
	        if (c.CellType == TCellType.ctMember)
	        {
                if (((IMemberCell)c).Member == null)
			        return;
		        // Only member cells whose level is named "Year", ignoring case, change: a member
		        // "1998" displays as "Year 1998". Every other cell keeps its content.
		        if (String.Compare(((IMemberCell)c).Member.Level.DisplayName, "Year", true)==0)
			        e.Cell.Content = "Year " + ((IMemberCell)c).Member.DisplayName;
            }
        }
    
        public override void Clear()
        {
            this.Grid.DrawCell -= new EventHandler<DrawCellEventArgs>(Grid_DrawCell);
            base.Clear();
        }
    }
}
