/*
 * A pager cell for a member cell's siblings. The constructor reads the current page and the page
 * size, then works out the page count. OnApplyTemplate wires the named template parts to first,
 * previous, next and last page, to typing a page number, and to a show-all button. Every page
 * change goes through MoveTo, which hands the page number to the wrapped member cell's PageTo. The
 * show-all button turns paging off for whole hierarchies and rebuilds the cell set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF
{
  public class PagerCell : Cell
  {
    static PagerCell()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof (PagerCell), new FrameworkPropertyMetadata(typeof (PagerCell)));
    }

    internal PagerCell(TOLAPGridGeneric grid, ICell cell) : base(grid, cell)
    {
      memberCell = cell as IMemberCell;
      CurrentPage = memberCell.CurrentPage;
      // The cell must also be a T_MemberCell, because the page size comes from its node's level
      // pager settings.
      ItemsInPage = ((T_MemberCell) memberCell).FNode.FLevel.FLevel.PagerSettings.LinesInPage;
      // This is ceiling division: 23 siblings at 10 per page gives 2 full pages, and the remainder
      // of 3 adds a third.
      PagesCount = memberCell.SiblingsCount/ItemsInPage;
      if (memberCell.SiblingsCount%ItemsInPage > 0)
        PagesCount++;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // The handlers make g1 go to the first page, g2 to the previous, g3 to the next and g4 to
      // the last.
      var g1 = (Grid) GetTemplateChild("g1");
      g1.MouseLeftButtonUp += g1_MouseLeftButtonUp;

      var g2 = (Grid) GetTemplateChild("g2");
      g2.MouseLeftButtonUp += g2_MouseLeftButtonUp;

      var g3 = (Grid) GetTemplateChild("g3");
      g3.MouseLeftButtonUp += g3_MouseLeftButtonUp;

      var g4 = (Grid) GetTemplateChild("g4");
      g4.MouseLeftButtonUp += g4_MouseLeftButtonUp;

      var tbCurrent = (TextBox) GetTemplateChild("tbCurrent");
      tbCurrent.Text = CurrentPage.ToString();
      tbCurrent.KeyDown += tbCurrent_KeyDown;

      var swAll = (Button) GetTemplateChild("swAll");
      swAll.Click += swAll_Click;

      var tbPagesof = (TextBlock) GetTemplateChild("tbPagesof");
      // Renders as "of N", with N being the computed page count.
      tbPagesof.Text = String.Format("{0} " + PagesCount, "of");
    }

    private void MoveTo(Int32 newPage)
    {
      var c = OLAPCell as IMemberCell;
      c.PageTo(newPage);
    }

    private void g1_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
    {
      // These guards keep the four arrow clicks within 1..PagesCount.
      if (CurrentPage > 1)
        MoveTo(1);
    }

    private void g2_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
    {
      if (CurrentPage > 1)
        MoveTo(CurrentPage - 1);
    }

    private void g3_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
    {
      if (CurrentPage < PagesCount)
        MoveTo(CurrentPage + 1);
    }

    private void g4_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
    {
      if (CurrentPage < PagesCount)
        MoveTo(PagesCount);
    }

    private void tbCurrent_KeyDown(Object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        var tb = (TextBox) sender;
        int p;
        // Text that is not an integer is ignored.
        if (Int32.TryParse(tb.Text, out p))
          MoveTo(p);
      }
    }

    private void swAll_Click(Object sender, RoutedEventArgs e)
    {
      // Levels are gathered from the grid's level cells first. Paging is then turned off on every
      // level of each one's hierarchy before a single rebuild.
      var list = new System.Collections.Generic.List<TLevel>();
      foreach (UIElement element in Grid.iGrid.cLevels.Children)
      {
        var c = element as LevelCell;
        if (c != null)
        {
          list.Add(((ILevelCell) c.OLAPCell).Level);
        }
      }

      foreach (TLevel level in list)
      {
        if (level.FHierarchy != null)
          level.FHierarchy.Levels.ForEach(item => item.FPagerSettings.AllowPaging = false);
      }

      memberCell.CellSet.Rebuild();
    }

    private Int32 CurrentPage;
    private Int32 ItemsInPage;
    private Int32 PagesCount;
    private IMemberCell memberCell;
  }
}
