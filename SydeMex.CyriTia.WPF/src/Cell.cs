/*
 * A WPF content control that shows one cell of the OLAP grid and lets the user drag its right or
 * bottom edge to fix a column width or row height. The sizes live in the grid's fixedSizes and
 * fixedSizesH dictionaries, keyed by a string taken from a header cell: a member's unique name, a
 * level's unique name, or a level's unique name plus the cell type. MeasureOverride reads these
 * dictionaries on every layout pass. A resize runs in order: OnMouseMove sets a resize cursor near
 * an edge, OnMouseLeftButtonDown captures the mouse and fills a SizeChanging record, later moves
 * slide a divider line, and button-up or loss of capture writes the new size and calls Rebuild.
 * PrepareForDraw builds the text content and then calls the grid's OnDrawCell.
 */
using SydeMex.CyriTia.WPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF
{
    // Класс вычисляемой ячейки
    public abstract class Cell : ContentControl
    {

        /// <summary>
        /// Registered under the name "OLAPCell" with no metadata; the OLAPCell property below reads
        /// and writes the cell through it.
        /// </summary>
        public static readonly DependencyProperty CellProperty = DependencyProperty.Register("OLAPCell", typeof(ICell), typeof(Cell), null);

        /// <summary>
        /// Both template parts stay null until OnApplyTemplate runs, so CommentChanged returns
        /// early before then.
        /// </summary>
        internal Image imComment;
        internal ContentControl cContent;

        /// <summary>
        /// The drag in progress, or null when no resize is active; OnMouseMove uses this null test
        /// to choose between moving the divider and setting the hover cursor.
        /// </summary>
        private SizeChanging sizeChanging;

        /// <summary>
        /// Looks for a stored width in the header rows above the last column this cell spans, and a
        /// stored height in the header columns left of the last row it spans. The loops go from the
        /// innermost header outward, so the nearest single-span header with a key and a positive
        /// stored size wins.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            
            var size = base.MeasureOverride(constraint);

            // -1 means "no fixed size"; TryGetValue sets the out value to 0 on a missing key,
            // which fails the > 0 test in the same way.
            double fixw = -1;
            double fixh = -1;
            for (int i = Grid.CellSet.FixedRows - 1; i >= 0; i--)
            {
                var cell = Grid.CellSet.Cells(OLAPCell.StartColumn + OLAPCell.ColSpan - 1, i);
                // Headers spanning several columns describe a group rather than this column, so
                // they are skipped.
                if (cell.ColSpan != 1) continue;
                string ver = null;
                if (cell is IMemberCell)
                {
                    TMember member = ((IMemberCell)cell).Member;
                    if (member != null)
                        ver = member.UniqueName;
                    else
                    {
                        // A member cell with no member gets the key of its level's unique name
                        // plus the cell type text, so it stays apart from a plain level cell of
                        // the same level.
                        TLevel l = null;
                        if (((IMemberCell)cell).Level != null && ((IMemberCell)cell).Level.Level != null)
                            l = ((IMemberCell)cell).Level.Level;

                        if (l != null)
                            ver = l.UniqueName + ((IMemberCell)cell).CellType.ToString();
                    }
                }
                if (cell is ILevelCell)
                {
                    TLevel level = ((ILevelCell)cell).Level;
                    if (level != null)
                        ver = level.UniqueName;
                }
                // A header with no key does not end the search; the loop goes on to the next row
                // outward.
                if (ver == null) continue;
                Grid.iGrid.fixedSizes.TryGetValue(ver, out fixw);
                if (fixw > 0) break;
            }

            // Same search as above, turned sideways: rows instead of columns, fixedSizesH instead
            // of fixedSizes.
            for (int i = Grid.CellSet.FixedColumns - 1; i >= 0; i--)
            {
                var cell = Grid.CellSet.Cells(i, OLAPCell.StartRow + OLAPCell.RowSpan - 1);
                if (cell.RowSpan != 1) continue;
                string hor = null;
                if (cell is IMemberCell)
                {
                    TMember member = (cell as IMemberCell).Member;
                    if (member != null)
                        hor = member.UniqueName;
                    else
                    {
                        TLevel l = null;
                        if ((cell as IMemberCell).Level != null && (cell as IMemberCell).Level.Level != null)
                            l = (cell as IMemberCell).Level.Level;

                        if (l != null)
                            hor = l.UniqueName + (cell as IMemberCell).CellType.ToString();
                    }
                }
                if (cell is ILevelCell)
                {
                    TLevel level = (cell as ILevelCell).Level;
                    if (level != null)
                        hor = level.UniqueName;
                }
                if (hor == null) continue;
                Grid.iGrid.fixedSizesH.TryGetValue(hor, out fixh);
                if (fixh > 0) break;
            }

            // The 32 x 18 minimum is applied first and a stored size then replaces the width or
            // height outright; for example a measured width of 20 becomes 32, and a stored width
            // of 150 becomes 150.
            if (size.Width < 32) size.Width = 32;
            if (fixw > 0) size.Width = fixw;

            if (size.Height < 18) size.Height = 18;
            if (fixh > 0) size.Height = fixh;
            

            return size;
        }

        /// <summary>
        /// Drag state shared by the mouse handlers. XMin and YMin are the lowest divider positions
        /// allowed, MouseOffset is the gap between the grabbed edge and the pointer, and Cell is
        /// the key under which the final size is stored.
        /// </summary>
        internal class SizeChanging
        {
            public double XMin { get; set; }
            public double XCurrent { get; set; }
            public double MouseOffset { get; set; }

            public double YMin { get; set; }
            public double YCurrent { get; set; }

            public string Cell { get; set; }
        }

        /// <summary>
        /// OLAPCell is set through the dependency property, so the cell is stored as a property
        /// value of the control.
        /// </summary>
        internal Cell(TOLAPGridGeneric grid, ICell cell)
        {
            Grid = grid;
            OLAPCell = cell;
        }

        public TOLAPGridGeneric Grid { get; private set; }

        public ICell OLAPCell
        {
            get { return (ICell)GetValue(CellProperty); }
            set { SetValue(CellProperty, value); }
        }

        /// <summary>
        /// Makes the style keyed by the Cell type the default style for this control and for
        /// subclasses that do not override it.
        /// </summary>
        static Cell()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Cell), new FrameworkPropertyMetadata(typeof(Cell)));
        }

        /// <summary>
        /// A missing template part gives null and leaves that field null; a part of another type
        /// makes the cast throw.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            imComment = (Image)GetTemplateChild("imComment");
            cContent = (ContentControl)GetTemplateChild("cContent");
            // Called here because the comment icon only exists once the template is applied.
            CommentChanged();
        }

        /// <summary>
        /// Shows the comment icon with the comment as its tooltip, or collapses it when there is no
        /// comment. If the cell is both a member cell and a data cell, the data cell comment wins
        /// because it is read second.
        /// </summary>
        internal void CommentChanged()
        {
            if (imComment == null) return;
            string comment = null;
            if (imComment != null)
            {
                if (OLAPCell is IMemberCell)
                    comment = (OLAPCell as IMemberCell).Comment;
                if (OLAPCell is IDataCell)
                    comment = (OLAPCell as IDataCell).Comment;
            }
            if (!string.IsNullOrEmpty(comment))
            {
                imComment.Visibility = Visibility.Visible;
                imComment.ToolTip = comment;
            }
            else
                if (imComment != null)
                    imComment.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// During a drag the divider follows the pointer, taken relative to cChangeCellSize,
        /// shifted by MouseOffset and clamped so it never goes below the minimum.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (sizeChanging != null)
            {
                if (Cursor == Cursors.SizeWE)
                {
                    sizeChanging.XCurrent = e.GetPosition(Grid.iGrid.cChangeCellSize).X;
                    sizeChanging.XCurrent += sizeChanging.MouseOffset;
                    double x = Math.Max(sizeChanging.XCurrent, sizeChanging.XMin);

                    Grid.iGrid.lDivider.X1 = x;
                    Grid.iGrid.lDivider.X2 = x;
                }

                if (Cursor == Cursors.SizeNS)
                {
                    sizeChanging.YCurrent = e.GetPosition(Grid.iGrid.cChangeCellSize).Y;
                    sizeChanging.YCurrent += sizeChanging.MouseOffset;
                    double y = Math.Max(sizeChanging.YCurrent, sizeChanging.YMin);

                    Grid.iGrid.lDividerY.Y1 = y;
                    Grid.iGrid.lDividerY.Y2 = y;
                }
            }
            else
            {
                // Hover handling: within 3 pixels of the right or bottom edge, with the button up,
                // a resize cursor is set. If both edges are near, SizeNS wins because it is set
                // last. At exactly 3 pixels from an edge neither branch runs and the cursor stays
                // as it was.
                var p = e.GetPosition(this);
                if ((ActualWidth - p.X < 3) && (e.LeftButton != MouseButtonState.Pressed) && (Cursor != Cursors.SizeWE))
                    Cursor = Cursors.SizeWE;

                if ((ActualHeight - p.Y < 3) && (e.LeftButton != MouseButtonState.Pressed) && (Cursor != Cursors.SizeNS))
                    Cursor = Cursors.SizeNS;

                // Well inside the cell the cursor is cleared and the grid leaves Resizing mode.
                if ((ActualHeight - p.Y > 3) && (ActualWidth - p.X > 3))
                {
                    if (Cursor != null)
                        Cursor = null;
                    if (Grid.iGrid.Mode == TInternalGridMode.Resizing)
                        Grid.iGrid.Mode = TInternalGridMode.Normal;
                }
            }
            
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Puts back the width first recorded in fixedStartSizes for this column's header key, then
        /// ends any drag and rebuilds the grid. It does nothing if no fixed widths are stored.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (Grid.iGrid.fixedSizes.Count == 0)
                return;

            double y = -1;

            Grid.iGrid.CancelSelection();

            // The single-column cells in the last column this cell spans, top row first; cells[0]
            // gives the divider's top Y in cData.
            var cells = Grid.iGrid.cells.Where(item => item.OLAPCell.ColSpan == 1 && item.OLAPCell.StartColumn == OLAPCell.StartColumn + OLAPCell.ColSpan - 1).
                OrderBy(item => item.OLAPCell.StartRow).ToList();
            if (cells.Count > 0)
            {
                var coords = cells[0].GetCoord(Grid.iGrid.cData);
                y = coords.Y;

                if ((y < 0) || (!CaptureMouse()))
                    return;

                var p = this.GetCoord(Grid.iGrid.cChangeCellSize);

                double x = p.X + ActualWidth - 1;

                Grid.iGrid.lDivider.X1 = x;
                Grid.iGrid.lDivider.X2 = x;

                Grid.iGrid.lDivider.Y1 = y;
                Grid.iGrid.lDivider.Y2 = Grid.iGrid.cChangeCellSize.ActualHeight;

                sizeChanging = new SizeChanging();
                sizeChanging.XCurrent = x;
                sizeChanging.XMin = x;
                sizeChanging.MouseOffset = x - e.GetPosition(Grid.iGrid.cChangeCellSize).X;

                // The lowest of those cells inside the header rows gives both the minimum divider
                // position (its left edge plus 32) and the key. Unlike mouse-down, no key is
                // formed here for a member cell without a member.
                var lastCell = cells.Where(item => item.OLAPCell.StartRow < Grid.CellSet.FixedRows).LastOrDefault();
                if (lastCell != null)
                {
                    sizeChanging.XMin = lastCell.GetCoord(Grid.iGrid.cChangeCellSize).X + 32;
                    if (lastCell.OLAPCell is IMemberCell)
                    {
                        TMember member = ((IMemberCell)lastCell.OLAPCell).Member;
                        if (member != null)
                            sizeChanging.Cell = member.UniqueName;
                    }
                    if (lastCell.OLAPCell is ILevelCell)
                    {
                        TLevel level = ((ILevelCell)lastCell.OLAPCell).Level;
                        if (level != null)
                            sizeChanging.Cell = level.UniqueName;
                    }
                }
            }

            // Resets only if a start width was recorded for the key, which OnMouseLeftButtonDown
            // does the first time that key is dragged.
            if ((sizeChanging != null) && (sizeChanging.Cell != null) && (Grid.iGrid.fixedStartSizes.ContainsKey(sizeChanging.Cell)))
                Grid.iGrid.fixedSizes[sizeChanging.Cell] = Grid.iGrid.fixedStartSizes[sizeChanging.Cell];

            sizeChanging = null;
            ReleaseMouseCapture();

            Grid.iGrid.Mode = TInternalGridMode.Normal;

            Grid.iGrid.Rebuild();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Ends the drag only when this control still holds the capture.
            if (IsMouseCaptured)
                DoLostMouseCapture(e);
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Ending here too means a drag also finishes when the capture is taken away, not only
            // on button-up.
            DoLostMouseCapture(e);
        }

        /// <summary>
        /// Stores the final size only if a drag with a key is active.
        /// </summary>
        private void DoLostMouseCapture(MouseEventArgs e)
        {
            if ((sizeChanging != null) && (sizeChanging.Cell != null))
            {
                if (Cursor == Cursors.SizeWE)
                {
                    sizeChanging.XCurrent = e.GetPosition(Grid.iGrid.cChangeCellSize).X;
                    sizeChanging.XCurrent += sizeChanging.MouseOffset;
                    // The width stored is the distance from the header cell's left edge to the
                    // divider. For example, with the header's left edge at 100, XMin is 132; a
                    // divider at 250 stores 250 - 132 + 32 = 150, and dragging left of 132 stores
                    // 32.
                    double x = Math.Max(sizeChanging.XCurrent, sizeChanging.XMin);

                    Grid.iGrid.cChangeCellSize.Visibility = Visibility.Hidden;

                    // Removed first because Dictionary.Add throws on a key that already exists.
                    if (Grid.iGrid.fixedSizes.ContainsKey(sizeChanging.Cell))
                        Grid.iGrid.fixedSizes.Remove(sizeChanging.Cell);

                    Grid.iGrid.fixedSizes.Add(sizeChanging.Cell, x - sizeChanging.XMin + 32);
                }

                if (Cursor == Cursors.SizeNS)
                {
                    sizeChanging.YCurrent = e.GetPosition(Grid.iGrid.cChangeCellSizeY).Y;
                    sizeChanging.YCurrent += sizeChanging.MouseOffset;
                    // Height is worked out the same way from YMin, so the stored height is never
                    // below 32.
                    double y = Math.Max(sizeChanging.YCurrent, sizeChanging.YMin);

                    Grid.iGrid.cChangeCellSizeY.Visibility = Visibility.Hidden;

                    if (Grid.iGrid.fixedSizesH.ContainsKey(sizeChanging.Cell))
                        Grid.iGrid.fixedSizesH.Remove(sizeChanging.Cell);

                    Grid.iGrid.fixedSizesH.Add(sizeChanging.Cell, y - sizeChanging.YMin + 32);
                }

                // Cleared before ReleaseMouseCapture, which raises OnLostMouseCapture and calls
                // back into this method; by then the null test makes that second call do nothing.
                sizeChanging = null;

                Grid.iGrid.Mode = TInternalGridMode.Normal;

                ReleaseMouseCapture();
                Grid.iGrid.Rebuild();
            }
        }

        /// <summary>
        /// Starts a drag only when the press lands while OnMouseMove has set a resize cursor, so
        /// the press is within 3 pixels of an edge.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if ((Cursor == Cursors.SizeWE) && (e.LeftButton == MouseButtonState.Pressed))
            {
                double y = -1;

                // Resizing mode is set before the checks below; if they return early, the mode
                // stays Resizing until OnMouseMove leaves it.
                Grid.iGrid.Mode = TInternalGridMode.Resizing;

                Grid.iGrid.CancelSelection();

                var cells = Grid.iGrid.cells.Where(item => item.OLAPCell.ColSpan == 1 && item.OLAPCell.StartColumn == OLAPCell.StartColumn + OLAPCell.ColSpan - 1).
                    OrderBy(item => item.OLAPCell.StartRow).ToList();
                if (cells.Count > 0)
                {
                    var coords = cells[0].GetCoord(Grid.iGrid.cData);
                    y = coords.Y;

                    if ((y < 0) || (!CaptureMouse()))
                        return;

                    var p = this.GetCoord(Grid.iGrid.cChangeCellSize);

                    // The divider starts on this cell's right edge, 1 pixel inside its width.
                    double x = p.X + ActualWidth - 1;

                    Grid.iGrid.lDivider.X1 = x;
                    Grid.iGrid.lDivider.X2 = x;

                    Grid.iGrid.lDivider.Y1 = y;
                    Grid.iGrid.lDivider.Y2 = Grid.iGrid.cChangeCellSize.ActualHeight;

                    // The overlay that draws the divider is shown here and hidden again when the
                    // drag ends.
                    Grid.iGrid.cChangeCellSize.Visibility = Visibility.Visible;

                    sizeChanging = new SizeChanging();
                    sizeChanging.XCurrent = x;
                    sizeChanging.XMin = x;
                    // Keeps the divider on the edge even though the press was up to 3 pixels away
                    // from it; an edge at 199 pressed at 197 gives an offset of 2.
                    sizeChanging.MouseOffset = x - e.GetPosition(Grid.iGrid.cChangeCellSize).X;

                    var lastCell = cells.Where(item => item.OLAPCell.StartRow < Grid.CellSet.FixedRows).LastOrDefault();
                    if (lastCell != null)
                    {
                        // The minimum of the left edge plus 32 keeps the column at least 32 wide.
                        sizeChanging.XMin = lastCell.GetCoord(Grid.iGrid.cChangeCellSize).X + 32;
                        if (lastCell.OLAPCell is IMemberCell)
                        {
                            TMember member = ((IMemberCell)lastCell.OLAPCell).Member;
                            if (member != null)
                                sizeChanging.Cell = member.UniqueName;
                            else
                            {
                                TLevel l = null;
                                if (((IMemberCell)lastCell.OLAPCell).Level != null && ((IMemberCell)lastCell.OLAPCell).Level.Level != null)
                                    l = ((IMemberCell)lastCell.OLAPCell).Level.Level;

                                if (l != null)
                                    sizeChanging.Cell = l.UniqueName + ((IMemberCell)lastCell.OLAPCell).CellType.ToString();
                            }
                        }
                        if (lastCell.OLAPCell is ILevelCell)
                        {
                            TLevel level = ((ILevelCell)lastCell.OLAPCell).Level;
                            if (level != null)
                                sizeChanging.Cell = level.UniqueName;
                        }
                    }

                    // With no header key there is nowhere to store a size, so the drag is undone
                    // at once.
                    if (String.IsNullOrEmpty(sizeChanging.Cell))
                    {
                        Grid.iGrid.cChangeCellSize.Visibility = Visibility.Hidden;
                        sizeChanging = null;
                        Grid.iGrid.Mode = TInternalGridMode.Normal;
                        ReleaseMouseCapture();
                    }
                    else
                    {
                        // dx - XMin + 32 is the width at the moment of the press. It is added only
                        // if the key is not there yet, so later drags keep the first recorded
                        // width for a double-click reset.
                        var pos = e.GetPosition(Grid.iGrid.cChangeCellSize);
                        double dx = Math.Max(pos.X + sizeChanging.MouseOffset, sizeChanging.XMin);

                        if (!Grid.iGrid.fixedStartSizes.ContainsKey(sizeChanging.Cell))
                            Grid.iGrid.fixedStartSizes.Add(sizeChanging.Cell, dx - sizeChanging.XMin + 32);
                    }
                }
            }

            // Height drag, the same steps turned sideways; here the divider spans the full width
            // of cChangeCellSizeY and no start size is recorded.
            if ((Cursor == Cursors.SizeNS) && (e.LeftButton == MouseButtonState.Pressed))
            {
                Grid.iGrid.Mode = TInternalGridMode.Resizing;

                Grid.iGrid.CancelSelection();

                double x = -1;

                // The single-row cells in the last row this cell spans, leftmost first; cells[0]
                // gives the X that is checked below.
                var cells = Grid.iGrid.cells.Where(item => item.OLAPCell.RowSpan == 1 && item.OLAPCell.StartRow == OLAPCell.StartRow + OLAPCell.RowSpan - 1).
                    OrderBy(item => item.OLAPCell.StartColumn).ToList();
                if (cells.Count > 0)
                {
                    var coords = cells[0].GetCoord(Grid.iGrid.cData);
                    x = coords.X;

                    if ((x < 0) || (!CaptureMouse()))
                        return;

                    var p = this.GetCoord(Grid.iGrid.cChangeCellSizeY);

                    double y = p.Y + ActualHeight - 1;

                    Grid.iGrid.lDividerY.X1 = 0;
                    Grid.iGrid.lDividerY.X2 = Grid.iGrid.cChangeCellSizeY.ActualWidth;

                    Grid.iGrid.lDividerY.Y1 = y;
                    Grid.iGrid.lDividerY.Y2 = y;

                    Grid.iGrid.cChangeCellSizeY.Visibility = Visibility.Visible;

                    sizeChanging = new SizeChanging();
                    sizeChanging.YCurrent = y;
                    sizeChanging.YMin = y;
                    sizeChanging.MouseOffset = y - e.GetPosition(Grid.iGrid.cChangeCellSizeY).Y;

                    // The rightmost of those cells inside the header columns gives the minimum
                    // divider position (its top plus 32) and the key.
                    var lastCell = cells.Where(item => item.OLAPCell.StartColumn < Grid.CellSet.FixedColumns).LastOrDefault();
                    if (lastCell != null)
                    {
                        sizeChanging.YMin = lastCell.GetCoord(Grid.iGrid.cChangeCellSizeY).Y + 32;
                        if (lastCell.OLAPCell is IMemberCell)
                        {
                            TMember member = ((IMemberCell)lastCell.OLAPCell).Member;
                            if (member != null)
                                sizeChanging.Cell = member.UniqueName;
                            else
                            {
                                TLevel l = null;
                                if (((IMemberCell)lastCell.OLAPCell).Level != null && ((IMemberCell)lastCell.OLAPCell).Level.Level != null)
                                    l = ((IMemberCell)lastCell.OLAPCell).Level.Level;

                                if (l != null)
                                    sizeChanging.Cell = l.UniqueName + ((IMemberCell)lastCell.OLAPCell).CellType.ToString();
                            }
                        }
                        if (lastCell.OLAPCell is ILevelCell)
                        {
                            TLevel level = ((ILevelCell)lastCell.OLAPCell).Level;
                            if (level != null)
                                sizeChanging.Cell = level.UniqueName;
                        }
                    }

                    // As with widths, a drag with no key is undone at once.
                    if (String.IsNullOrEmpty(sizeChanging.Cell))
                    {
                        Grid.iGrid.cChangeCellSizeY.Visibility = Visibility.Hidden;
                        sizeChanging = null;
                        Grid.iGrid.Mode = TInternalGridMode.Normal;
                        ReleaseMouseCapture();
                    }
                }
            }
        }

        /// <summary>
        /// Runtime-событие рисования ячейки. Позволяет задать ее стиль. Возникает при каждой отрисовке ячейки.
        /// </summary>
        public event EventHandler<DrawCellEventArgs> DrawCell
        {
            // Routed-event accessors, so handlers attach through the element's routed event
            // system, and the event bubbles up from the cell.
            add { AddHandler(DrawCellEvent, value); }
            remove { RemoveHandler(DrawCellEvent, value); }
        }

        // Идентификатор DrawCellEvent
        public static readonly RoutedEvent DrawCellEvent =
            EventManager.RegisterRoutedEvent("DrawCell", RoutingStrategy.Bubble, typeof(EventHandler<DrawCellEventArgs>), typeof(Cell));

        /// <summary>
        /// Sets the tooltip and text content for the cell's value, then hands the cell to the grid
        /// through OnDrawCell.
        /// </summary>
        internal void PrepareForDraw()
        {
            if (!string.IsNullOrEmpty(OLAPCell.Description))
                ToolTip = OLAPCell.Description;

            var tb = new TextBlock();
            // Wrapping is allowed only for cells spanning more than one row; the others trim with
            // an ellipsis.
            tb.TextWrapping = OLAPCell.RowSpan > 1 ? TextWrapping.Wrap : TextWrapping.NoWrap;
            tb.TextTrimming = TextTrimming.CharacterEllipsis;
            tb.HorizontalAlignment = HorizontalContentAlignment;
            String s = OLAPCell.Value;
            String res = s;

            // A cut length of 0 or less turns shortening off. When CutText reports a cut and there
            // is no description, the full value becomes the tooltip.
            Int32 cut = (int)GetValue(TOLAPGridGeneric.CutLengthProperty);
            if ((s != null) && (cut > 0) && (s.Length > cut))
            {
                if (RadarUtils.CutText(s, cut, out res))
                    if (string.IsNullOrEmpty(OLAPCell.Description))
                        ToolTipService.SetToolTip(this, s);
            }

            bool isKPI = false;
            // Assumes a GridCell's OLAPCell is an IDataCell; the cast throws otherwise.
            if (this is GridCell)
                {
                    // KPI status and trend cells get no text block here, so the value text is not
                    // shown for them.
                    if (((IDataCell)OLAPCell).Address != null)
                        if ((((IDataCell)OLAPCell).Address.Measure != null) &&(((IDataCell)OLAPCell).Address.Measure.IsKPI))
                            if ((((IDataCell)OLAPCell).Address.MeasureMode.Mode == TMeasureShowModeType.smKPIStatus)
                                 || (((IDataCell)OLAPCell).Address.MeasureMode.Mode == TMeasureShowModeType.smKPITrend))
                            isKPI = true;
               }
            if (!isKPI)
            {
                tb.Text = res;
                Content = tb;
            }

            // Called after the content is set, so whatever OnDrawCell does sees the finished text
            // block.
            Grid.OnDrawCell(this);

        }
    }
}
