/*
 * A grid example that adds forecast and trend calculated members to the Time hierarchy and draws a
 * coloured triangle in the Trend cells. Init builds the pivot between BeginUpdate and EndUpdate
 * and attaches two grid handlers. OnCalcMember computes each calculated member from a linear trend
 * over the values of its sibling months or quarters. DrawCell styles the measure headers. It also
 * puts a polygon into each data cell whose address includes the Trend member, chosen by the
 * "positive" or "negative" text the calculation produced. Clear detaches both handlers before the
 * base cleanup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SydeMex.CyriTia.Demo.WPF.Common;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.MSAS;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
  internal class PaintCell : GridExample
  {
    public PaintCell(IView view)
      : base(view)
    {
    }

    public override string DisplayName
    {
      get
      {
        return "Painting within cells";
      }
    }

    public override string DescriptionFile
    {
        get
      {
        return "painting_within_cells.htm";
      }
    }

    protected override void Init()
    {
      InitCube();
      try
      {
        // The finally block makes EndUpdate run even when one of the steps below throws.
        Grid.BeginUpdate();
        Grid.OnCalcMember += Grid_OnCalcMember;
        Grid.DrawCell += Grid_DrawCell;

        Grid.PivotingFirst(Grid.Dimensions.FindHierarchy("[Product]"), TLayoutArea.Columns);
        THierarchy time = Grid.Dimensions.FindHierarchy("[Time]");
        time.InitHierarchy(-1);
        Grid.PivotingFirst(time, TLayoutArea.Rows);
        Grid.CellSet.Rebuild();
        THierarchy time1 = Grid.Dimensions.FindHierarchy("[Time]");
        // These members are created with empty expressions as last children at level 0.
        // Grid_OnCalcMember supplies their values by matching these exact display names, so
        // renaming one here without renaming it there leaves it uncalculated.
        time1.CreateCalculatedMember("1998 January forecasted", "", time1.Levels[0], null, TCustomMemberPosition.LastChild);
        time1.CreateCalculatedMember("1998 Q1 forecasted", "", time1.Levels[0], null, TCustomMemberPosition.LastChild);
        time1.CreateCalculatedMember("Trend", "", time1.Levels[0], null, TCustomMemberPosition.LastChild);

        // If "Drink" is not found, DrillAction throws, the remaining step is skipped, and
        // EndUpdate still runs.
        var member = Grid.CellSet.FindMember("Drink");
        member.DrillAction(TPossibleDrillActions.InPlace);

        Grid.Measures.Find("[Measures].[Warehouse Sales]").Visible = true;
      }
      catch
      {
      }
      finally
      {
        Grid.EndUpdate();
      }
    }

    void Grid_DrawCell(object sender, DrawCellEventArgs e)
    {
      var dataCell = e.Cell.OLAPCell;
      // Cells that have no OLAP cell behind them keep their default look.
      if (dataCell == null)
        return;
      // Only headers whose member is a measure turn bold and navy.
      if (dataCell.CellType == TCellType.Header && ((IMemberCell)dataCell).Member != null && ((IMemberCell)dataCell).Member.MemberType == TMemberType.Measure)
      {
        e.Cell.FontWeight = FontWeights.Bold;
        e.Cell.Foreground = Brushes.Navy;
      }
      if (dataCell.CellType == TCellType.Data)
      {
        var cell = (IDataCell)dataCell;

        // The lookup is repeated for every data cell drawn. Cells whose address lacks the Trend
        // member are left as they are.
        var trend = Grid.Dimensions.FindHierarchy("[Time]").FindMemberByName("Trend");
        if (trend != null && cell != null && cell.Address != null && cell.Address.HasMember(trend))
        {
          var polygon = new Polygon();
          polygon.Width = 40;
          // The height is 40 / 1.66, about 24.1. Stretch.Fill then scales the unit points below to
          // that 40 by about 24 box.
          polygon.Height = polygon.Width / 1.66;
          var points = new PointCollection();
          var gradient = new LinearGradientBrush();
          // A start and end point with the same x give a top-to-bottom gradient.
          gradient.StartPoint = new Point(0.5, 0);
          gradient.EndPoint = new Point(0.5, 1);
          // "negative" is the text set by the Trend branch of Grid_OnCalcMember. It gives a red
          // triangle with points (0,0), (0,1), (1,1). Every other value gives a green triangle
          // with points (0,1), (1,0), (1,1).
          if (cell.Value == "negative")
          {
            gradient.GradientStops.Add(new GradientStop(Color.FromRgb(255, 70, 70), 0));
            gradient.GradientStops.Add(new GradientStop(Color.FromRgb(255, 185, 185), 1));
            points.Add(new Point(0, 0));
            points.Add(new Point(0, 1));
            points.Add(new Point(1, 1));
          }
          else
          {
            gradient.GradientStops.Add(new GradientStop(Color.FromRgb(32, 124, 27), 0));
            gradient.GradientStops.Add(new GradientStop(Color.FromRgb(142, 230, 138), 1));
            points.Add(new Point(0, 1));
            points.Add(new Point(1, 0));
            points.Add(new Point(1, 1));
          }
          polygon.Points = points;
          polygon.Fill = gradient;
          polygon.Stretch = Stretch.Fill;
          e.Cell.Content = polygon;
        }
      }
    }

    private void Grid_OnCalcMember(object Sender, TCalcMemberArgs e)
    {
      // Each branch is chosen by the display name of the first calculated member being evaluated.
      if (e.Evaluator.CalculatedMembers[0].DisplayName == "1998 January forecasted")
      {
        var values = new double[12];
        var time = Grid.Dimensions.FindHierarchy("[Time]");
        // The siblings are looked up by the names "1" to "12", and a null value counts as 0.
        for (int i = 1; i <= 12; i++)
        {
          var v = e.Evaluator.SiblingValue(new[] { time.FindMemberByName(i.ToString()) });
          values[i - 1] = v == null ? 0 : Convert.ToDouble(v);
        }
        double y1, y2;
        TEvaluator.LinearTrend(values, out y1, out y2);
        // The two coefficients are combined as y1 + y2 × 12. For example, 100 and 5 give 160.
        e.ReturnData = y1 + y2 * 12;
        // "#,0.00" renders 1234.5 as 1,234.50 under the current culture. A result of exactly 0
        // shows as blank, while ReturnData keeps the 0.
        e.ReturnValue = (y1 + y2 * 12).ToString("#,0.00");
        if ((y1 + y2 * 12) == 0)
          e.ReturnValue = null;
      }
      if (e.Evaluator.CalculatedMembers[0].DisplayName == "1998 Q1 forecasted")
      {
        var values = new double[4];
        var time = Grid.Dimensions.FindHierarchy("[Time]");
        for (int i = 1; i <= 4; i++)
        {
          // Quarters are found by the names "Q1" to "Q4", and the coefficients are combined with ×
          // 4 instead of × 12.
          var v = e.Evaluator.SiblingValue(new[] { time.FindMemberByName("Q" + i.ToString()) });
          values[i - 1] = v == null ? 0 : Convert.ToDouble(v);
        }
        double y0, y1;
        TEvaluator.LinearTrend(values, out y0, out y1);
        e.ReturnData = y0 + y1 * 4;
        e.ReturnValue = (y0 + y1 * 4).ToString("#,0.00");
        if ((y0 + y1 * 4) == 0)
          e.ReturnValue = null;
      }
      if (e.Evaluator.CalculatedMembers[0].DisplayName == "Trend")
      {
        var values = new double[12];
        var time = Grid.Dimensions.FindHierarchy("[Time]");
        for (int i = 1; i <= 12; i++)
        {
          var v = e.Evaluator.SiblingValue(new[] { time.FindMemberByName(i.ToString()) });
          values[i - 1] = v == null ? 0 : Convert.ToDouble(v);
        }
        double y0, y1;
        TEvaluator.LinearTrend(values, out y0, out y1);
        // The sign of the forecast minus the first month decides the text. For example, 160 − 120
        // = 40 gives "positive", while a difference of 0 or less gives "negative".
        e.ReturnValue = Math.Sign(y0 + y1 * 12 - values[0]) == 1 ? "positive" : "negative"; ;
        e.ReturnData = y0 + y1 * 12 - values[0];
      }
      if (e.Evaluator.CalculatedMembers[0].DisplayName == "Trend, °")
      {
        var values = new double[12];
        var time = Grid.Dimensions.FindHierarchy("[Time]");
        for (int i = 1; i <= 12; i++)
        {
          var v = e.Evaluator.SiblingValue(new[] { time.FindMemberByName(i.ToString()) });
          values[i - 1] = v == null ? 0 : Convert.ToDouble(v);
        }
        double y0, y1;
        TEvaluator.LinearTrend(values, out y0, out y1);
        // A first month of 0 would divide by zero, so the cell is left empty instead.
        if (values[0] == 0)
        {
          e.ReturnValue = null;
          e.ReturnData = null;
        }
        else
        {
          // The angle is the arctangent of the relative change, in degrees. For example, a
          // difference of 40 over a first month of 120 gives atan(0.333), about 18.4, shown as
          // "18.4°".
          var trend = Math.Atan((y0 + y1 * 12 - values[0])/values[0])*180/Math.PI;
          e.ReturnValue = trend.ToString("0.0") + "°";
          e.ReturnData = trend;
        }
      }
    }

    public override void Clear()
    {
      // Both handlers are removed before base.Clear, so they stop running on Grid once this
      // example is cleared.
      Grid.OnCalcMember -= Grid_OnCalcMember;
      Grid.DrawCell -= Grid_DrawCell;
      base.Clear();
    }
  }
}
