/*
 * Demonstrates custom drawing and forecasting in a grid. Init attaches two handlers, lays out
 * categories on rows and Date on columns with Sales visible, adds two calculated Date members and
 * expands 1998 and Condiments. Grid_OnCalcMember fills those members from a linear trend over Date
 * level 1. Grid_DrawCell bolds mtOther member cells and replaces each trend data cell with a
 * coloured triangle that follows the sign of the angle. Clear detaches both handlers.
 */
using SydeMex.CyriTia.Demo.WPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SydeMex.CyriTia.Demo.WPF.Desktop.Examples.Grid
{
    class PaintingWithinCells : GridExample
    {
        public PaintingWithinCells(IView view) : base(view)
        {
        }

        public override string DisplayName
        {
            get
            {
                return "Painting Within Cells";
            }
        }

        public override string DescriptionFile
        {
            get
            {
                return "d_painting_within_cells.htm";
            }
        }

        protected override void Init()
        {
            this.InitCube();
	
	        this.Grid.DrawCell += new EventHandler<DrawCellEventArgs>(Grid_DrawCell);
	        this.Grid.OnCalcMember += new EventHandler<TCalcMemberArgs>(Grid_OnCalcMember);
	
	        this.Grid.BeginUpdate();
        	try
        	{
        	    THierarchy h = this.Grid.Dimensions.FindHierarchyByDisplayName("Categories-Products");
        	    if (h != null)
                {
                    this.Grid.PivotingLast(h, TLayoutArea.laRow);
                }
        	    h = this.Grid.Dimensions.FindHierarchyByDisplayName("Date");
        	    if (h != null)
                {
                    this.Grid.PivotingLast(h, TLayoutArea.laColumn);
                    // "3rd Quarter" goes on level 1 under 1998 and is placed first, while "Trend,
                    // °" goes on level 0 with no parent. Grid_OnCalcMember and Grid_DrawCell match
                    // on these display names, so renaming a member here means renaming it there
                    // too.
                    h.CreateCalculatedMember("3rd Quarter", "This calculated member displays the forecasted values for the 3rd quarter of 1998",
					    h.Levels[1], h.FindMemberByName("1998"), TCustomMemberPosition.First);
                    h.CreateCalculatedMember("Trend, °", "Displays the trend of the previuos sales",
					    h.Levels[0], null, TCustomMemberPosition.First);
                }
        	    TMeasure m = this.Grid.Measures.FindByDisplayName("Sales");
        	    if (m != null)
                    m.Visible = true;
        
        	    // Expands 1998 so that its level 1 children, including the 3rd Quarter member, are
        	    // shown.
        	    IMemberCell cell = this.Grid.CellSet.FindMember("1998");
                cell.DrillAction(TPossibleDrillActions.expandNextLevel);
                cell = this.Grid.CellSet.FindMember("Condiments");
        	    if (cell != null)
                    cell.DrillAction(TPossibleDrillActions.expandNextLevel);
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
        /// Clamps i into [min, max]. For example, Restrict(120, -89, 89) gives 89 and Restrict(-5,
        /// -89, 89) gives -5. If min exceeds max, the result is always min.
        /// </summary>
        int Restrict(int i, int min, int max)
        {
            return Math.Max(Math.Min(i, max), min); ;
        }

        void Grid_DrawCell(object sender, DrawCellEventArgs e)
        {
            var c = e.Cell.OLAPCell;
	        if (c.CellType == TCellType.ctMember && (((IMemberCell)c).Member != null) && 
		        ((IMemberCell)c).Member.MemberType == TMemberType.mtOther)
	        {
                e.Cell.FontWeight = FontWeights.Bold;
            }
	
	        var dc = c as IDataCell;
	        if (dc == null)
                return;
	
	        // The trend member is looked up by display name on every draw. Data cells whose
	        // address lacks it return early and keep their normal content.
	        var t = this.Grid.Dimensions.FindHierarchyByDisplayName("Date").FindMemberByName("Trend, °");
	        if (t == null)
		        return;
	
	        if (dc.Address == null)
		        return;
	
	        if (!dc.Address.HasMember(t))
		        return;
	
	        var dt = Convert.ToSingle(dc.Data);
	
	        // The cast truncates toward zero, so -0.7 becomes 0 and draws as rising. Only the sign
	        // of iDt decides the shape and colour below.
	        var iDt = Restrict((int)dt, -89, 89);
	
	        // The triangle is 40 wide and about 24.1 high (40 / 1.66). Its points are in unit
	        // coordinates, and Stretch.Fill scales them to that box.
	        Polygon p = new Polygon();
	        p.Width = 40;
	        p.Height = p.Width / 1.66;
	        PointCollection points = new PointCollection();
	
	        LinearGradientBrush lg = new LinearGradientBrush();
	        lg.StartPoint = new Point(0.5, 0);
	        lg.EndPoint = new Point(0.5, 1);
	
	        // A falling trend gets a red top-to-bottom gradient and a hypotenuse running from
	        // top-left down to bottom-right, since WPF y grows downward. A rising trend gets green
	        // and a hypotenuse from bottom-left up to top-right.
	        if (iDt < 0)
        	{
        		lg.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#FF4646"), 0.0));
        		lg.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#ffb9b9"), 1));
				points.Add(new Point(0,0));
        		points.Add(new Point(0,1));
        		points.Add(new Point(1,1));
	        }
        	else
        	{
        		lg.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#207C1B"), 0.0));
        		lg.GradientStops.Add(new GradientStop((Color)ColorConverter.ConvertFromString("#8ee68a"), 1));
				points.Add(new Point(0,1));
        		points.Add(new Point(1,0));
        		points.Add(new Point(1,1));
	        }
	
	        p.Points = points;
            p.Fill = lg;
	        p.Stretch = Stretch.Fill;
            e.Cell.Content = p;
        }

        /// <summary>
        /// Picks the calculation by the display name of the evaluator's first calculated member,
        /// compared case-insensitively. Both branches collect values of each non-mtOther member of
        /// Date level 1, count null values as 0, fit them with TEvaluator.LinearTrend and evaluate
        /// the line at x.Count.
        /// </summary>
        void Grid_OnCalcMember(object Sender, TCalcMemberArgs e)
        {
            if (String.Compare(e.Evaluator.CalculatedMembers[0].DisplayName, "3rd Quarter", true) == 0)
            {
                var h = this.Grid.Dimensions.FindHierarchyByDisplayName("Date");
		        if (h != null)
		        {
                    var x = new List<double>();
                    var l = h.Levels[1];
                    foreach (var m in l.Members)
                    {
                        if (m.MemberType != TMemberType.mtOther)
                        {
                            var val = e.Evaluator.SiblingValue(m);
                            x.Add(val == null ? 0 : Convert.ToDouble(val));
                        }
                    }
            
                    double a, b;
                    TEvaluator.LinearTrend(x, out a, out b);
                    // For example, a = 100 and b = 10 over 4 values give fNext = 140, shown as
                    // "140.00". The format adds group separators, so 1234.5 shows as "1,234.50".
                    var fNext = a + b * x.Count;
                    
                    e.ReturnData = fNext;
                    // A projection of exactly 0 shows as an empty cell, while ReturnData still
                    // holds 0.
                    if (fNext != 0)
                        e.ReturnValue = fNext.ToString("#,0.00");
			        else
				        e.ReturnValue = null;
                }
            }
            
            if (String.Compare(e.Evaluator.CalculatedMembers[0].DisplayName, "Trend, °", true) == 0)
            {
                var h = this.Grid.Dimensions.FindHierarchyByDisplayName("Date");
                if (h != null)
                {
                    var x = new List<double>();
                    var l = h.Levels[1];
                    foreach (var m in l.Members)
                    {
                        if (m.MemberType != TMemberType.mtOther)
                        {
                            var val = e.Evaluator.SiblingValue(m);
                            x.Add(val == null ? 0 : Convert.ToDouble(val));
                        }
                    }

                    double a, b;
                    TEvaluator.LinearTrend(x, out a, out b);

                    // The first value is the divisor below, so a zero start leaves the trend cell
                    // empty instead of dividing by zero.
                    if (x[0] == 0)
                    {
                        e.ReturnValue = null;
                        e.ReturnData = null;
                        return;
                    }

                    // This is the angle in degrees of the relative change from the first value to
                    // the projection. For example, from 100 to 200 the ratio is 1, atan gives 45
                    // and the cell shows "45.0°". Atan keeps the angle strictly between -90 and
                    // 90, inside the range that Restrict clamps to.
                    var angle = Math.Atan((a + b * x.Count - x[0]) / x[0]) * 180 / Math.PI;
                    e.ReturnData = angle;

                    e.ReturnValue = angle.ToString("0.0") + "°";
                }
            }
        }

        public override void Clear()
        {
            this.Grid.DrawCell -= new EventHandler<DrawCellEventArgs>(Grid_DrawCell);
            this.Grid.OnCalcMember -= new EventHandler<TCalcMemberArgs>(Grid_OnCalcMember);
            base.Clear();
        }
    }
}
