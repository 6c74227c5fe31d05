/*
 * Builds and maintains the visual cell layer of a pivot grid. Binding the Grid property subscribes
 * to its rebuild event and calls Rebuild, which turns the grid's cell set into cell controls
 * spread over four nested panels, adds KPI images and reapplies per-measure foreground colours.
 * MeasureOverride then records column widths and row heights for the panels. Mouse handlers drive
 * a rectangular selection through StartSelectionProcess, ContinueSelectionProcess and
 * EndSelectionProcess, in that order. Every selection change passes through OnSelectionChanged,
 * which resets tinted cells, places a selection rectangle over the chosen cells and clips it
 * against the frozen headers; holding Shift or Ctrl tints the selected data cells by value. Ctrl+C
 * copies the selection to the clipboard as text and bitmap through the grid's export object.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using SydeMex.CyriTia.WPF.Common;
using System.Text;
using System.IO;
using SydeMex.CyriTia;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// Template-driven control that also accepts dropped measures and hierarchies and supplies
    /// status hints. Its panels exist only after OnApplyTemplate, so Rebuild does nothing until the
    /// template is applied.
    /// </summary>
    public class InternalGrid : Control, IDragDropReceiver, IStatusable
    {        
        /// <summary>
        /// Anchor cell of a drag selection. StartSelectionProcess sets it, ContinueSelectionProcess
        /// measures the rectangle from it, and EndSelectionProcess clears it.
        /// </summary>
        private ICell firstSelectedCell;

        /// <summary>
        /// Returns the current selection in cell-set coordinates: X is the column, Y the row, and
        /// Width and Height are counts of cells, fixed header positions included.
        /// </summary>
        public Int32Rect SelectedCells
        {
            get { return new Int32Rect(Selection.X, Selection.Y, Selection.Width, Selection.Height);  }
        }

        /// <summary>
        /// Raised only when OnSelectionChanged receives a rectangle that differs from the stored
        /// one.
        /// </summary>
        internal event EventHandler SelectionChanged;
        /// <summary>
        /// Current selection in cell-set columns and rows. Int32Rect.Empty means nothing is
        /// selected, and CancelSelection sets it back to that value.
        /// </summary>
        internal Int32Rect Selection = Int32Rect.Empty;
        /// <summary>
        /// Cells tinted by a Shift or Ctrl selection. DrawSelectedCells appends to it, and
        /// OnSelectionChanged makes their backgrounds transparent again before clearing it.
        /// </summary>
        private List<ICell> clist = new List<ICell>();
        /// <summary>
        /// Controls created by the last Rebuild, with one entry for each visible cell origin, so a
        /// merged cell appears only once. Measuring, colouring and selection lookups all scan this
        /// list.
        /// </summary>
        internal List<Cell> cells = new List<Cell>();
        internal Dictionary<string, double> fixedSizes = new Dictionary<string, double>(); // контейнер для хранения размеров фиксированных колонок и строк
        internal Dictionary<string, double> fixedSizesH = new Dictionary<string, double>();
        internal Dictionary<string, double> fixedStartSizes = new Dictionary<string, double>();
        /// <summary>
        /// Scroll offset from the last ScrollChanged event. DEBUG_Changer uses it to shift the
        /// selection rectangle, and InvalidateSelectionClip uses it to clip that rectangle.
        /// </summary>
        internal Point svPosition = new Point(0, 0);
        /// <summary>
        /// Viewport width and height from the last ScrollChanged event.
        /// </summary>
        internal Point svViewArea = new Point(0, 0);

        /// <summary>
        /// Dependency property holding the bound grid. Its change callback moves the event
        /// subscription to the new grid and rebuilds.
        /// </summary>
        public static readonly DependencyProperty GridProperty =
            DependencyProperty.Register("Grid", typeof(TOLAPGridGeneric), typeof(InternalGrid),
            new FrameworkPropertyMetadata(OnGridChanged));

        /// <summary>
        /// Makes the control look up its default style by its own type, so that style's template
        /// has to provide the named parts read in OnApplyTemplate.
        /// </summary>
        static InternalGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InternalGrid), new FrameworkPropertyMetadata(typeof(InternalGrid)));
        }

        public TOLAPGridGeneric Grid
        {
            get { return (TOLAPGridGeneric) GetValue(GridProperty); }
            set { SetValue(GridProperty, value); }
        }

        /// <summary>
        /// Detaches HandleGridEvent from the old grid before attaching it to the new one, so a
        /// replaced grid no longer triggers rebuilds here. It then rebuilds against the new value.
        /// </summary>
        static void OnGridChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ing = (InternalGrid)d;

            // Skips the work when the same grid instance is assigned again, which would otherwise
            // detach and reattach the same handler and rebuild for nothing.
            if (e.OldValue == e.NewValue)
                return;

            if (e.OldValue != null)
                ((TCustomOLAPGrid)e.OldValue).OnGridEvent -= ing.HandleGridEvent;

            if (e.NewValue != null)
                ((TCustomOLAPGrid)e.NewValue).OnGridEvent += ing.HandleGridEvent;

            ing.Rebuild();
        }

        /// <summary>
        /// Reacts only to geRebuildNodes. Every other grid event type is ignored by this control.
        /// </summary>
        void HandleGridEvent(object Sender, TGridEventArgs e)
        {
            if (e.EventType == TGridEventType.geRebuildNodes)
                Rebuild();
        }

        /// <summary>
        /// Recreates every cell control from the grid's cell set. Clear runs before the Active
        /// checks, so an inactive grid or cube leaves the panels empty rather than stale. The
        /// selection is then cancelled, because its coordinates refer to the old layout. Columns
        /// are walked in the outer loop and rows in the inner loop, and hidden columns and rows are
        /// skipped.
        /// </summary>
        public virtual void Rebuild()
        {
            if (cData == null || Grid == null)
                return;

            Clear();

            if (!Grid.Active)
                return;

            if (!Grid.Cube.Active)
                return;

            CancelSelection();

            // Tracks merged cells that already have a control. Cells(i, j) gives the same merged
            // cell at every position it covers, and the key is built from its start position. For
            // example, a cell spanning columns 2 and 3 on row 5 adds the key "2|5" at column 2 and
            // is skipped at column 3. Single cells are never keyed, because each one is met only
            // once.
            var uiCreatedFirsts = new HashSet<string>();

            for (int i = 0; i < Grid.CellSet.ColumnCount; ++i)
            {
                if (!Grid.CellSet.IsColumnVisible(i))
                    continue;

                for (int j = 0; j < Grid.CellSet.RowCount; j++)
                {
                    if (!Grid.CellSet.IsRowVisible(j))
                        continue;

                    var c = Grid.CellSet.Cells(i, j);

                    // A cell reporting a span below 1 gets no control at all.
                    if (c.ColSpan < 1 || c.RowSpan < 1)
                        continue;

                    if (c.ColSpan > 1 || c.RowSpan > 1)
                    {
                        var key = string.Format("{0}|{1}", c.StartColumn, c.StartRow);
                        if (!uiCreatedFirsts.Add(key))
                            continue;
                    }

                    Cell cell = CreateCell(c);

                    // Cells starting in both the fixed columns and the fixed rows go to cLevels.
                    // Cells only in the fixed columns go to cCols, cells only in the fixed rows go
                    // to cRows, and all others go to cData.
                    if (c.StartColumn < Grid.CellSet.FixedColumns)
                    {
                        if (c.StartRow < Grid.CellSet.FixedRows)
                            cLevels.Children.Add(cell);
                        else
                            cCols.Children.Add(cell);
                    }
                    else
                    {
                        if (c.StartRow < Grid.CellSet.FixedRows)
                            cRows.Children.Add(cell);
                        else
                            cData.Children.Add(cell);
                    }

                    // The cell is prepared for drawing before it enters the cells list, which
                    // measuring and colouring then read.
                    cell.PrepareForDraw();

                    cells.Add(cell);

                    // KPI images are added only to data cells whose address has a KPI measure
                    // shown in status or trend mode with a non-negative image index, and whose
                    // data is numeric.
                    var dcell = cell.OLAPCell as IDataCell;
                    if (dcell != null)
                    {
                        var address = dcell.Address;

                        if (address != null)
                        {
                            if (address.Measure != null)
                            {
                                if (address.Measure.IsKPI && address.MeasureMode.Mode == TMeasureShowModeType.smKPIStatus && address.Measure.CubeMeasure.KPIStatusImageIndex >= 0)
                                {
                                    if (RadarUtils.IsNumeric(dcell.Data))
                                    {
                                        // For status image indices 0, 1, 4, 5, 6 and 7, the value
                                        // picks one of three images with cut points at -0.33 and
                                        // 0.33. For example, -0.5 picks the "_b" name, 0.1 picks
                                        // "_n" and 0.5 picks "_g". Indices 2 and 3 use five bands
                                        // cut at -0.6, -0.2, 0.2 and 0.6, so 0.3 picks the "_ng"
                                        // name. Any other index leaves the name empty.
                                        double val = Convert.ToDouble(dcell.Data);
                                        var image = address.Measure.CubeMeasure.KPIStatusImageIndex;
                                        string uri = "";
                                        if (image == 0)
                                        {
                                            if (val < -0.33)
                                                uri = "k_traf_b";
                                            else
                                                if (val > 0.33)
                                                uri = "k_traf_g";
                                            else
                                                uri = "k_traf_n";
                                        }
                                        if (image == 1)
                                        {
                                            if (val < -0.33)
                                                uri = "k_rs_b";
                                            else
                                                if (val > 0.33)
                                                uri = "k_rs_g";
                                            else
                                                uri = "k_rs_n";
                                        }
                                        if (image == 2)
                                        {
                                            if (val < -0.6)
                                                uri = "k_g_b";
                                            else
                                                if (val < -0.2)
                                                uri = "k_g_bn";
                                            else
                                                if (val < 0.2)
                                                uri = "k_g_n";
                                            else
                                                if (val < 0.6)
                                                uri = "k_g_ng";
                                            else
                                                uri = "k_g_g";
                                        }
                                        if (image == 3)
                                        {
                                            if (val < -0.6)
                                                uri = "k_rg_b";
                                            else
                                                if (val < -0.2)
                                                uri = "k_rg_bn";
                                            else
                                                if (val < 0.2)
                                                uri = "k_rg_n";
                                            else
                                                if (val < 0.6)
                                                uri = "k_rg_ng";
                                            else
                                                uri = "k_rh_g";
                                        }
                                        if (image == 4)
                                        {
                                            if (val < -0.33)
                                                uri = "k_t_b";
                                            else
                                                if (val > 0.33)
                                                uri = "k_t_g";
                                            else
                                                uri = "k_t_n";
                                        }
                                        if (image == 5)
                                        {
                                            if (val < -0.33)
                                                uri = "k_c_b";
                                            else
                                                if (val > 0.33)
                                                uri = "k_c_g";
                                            else
                                                uri = "k_c_n";
                                        }
                                        if (image == 6)
                                        {
                                            if (val < -0.33)
                                                uri = "k_f_b";
                                            else
                                                if (val > 0.33)
                                                uri = "k_f_g";
                                            else
                                                uri = "k_f_n";
                                        }
                                        if (image == 7)
                                        {
                                            if (val < -0.33)
                                                uri = "k_a_b";
                                            else
                                                if (val > 0.33)
                                                uri = "k_a_g";
                                            else
                                                uri = "k_a_n";
                                        }
                                        // The image is loaded as a relative pack resource from
                                        // this assembly's images folder, with ".gif" appended to
                                        // the chosen name. ApplyTemplate runs first so that the
                                        // imKPI template part exists before it is made visible,
                                        // filled and given the raw value as its tooltip.
                                        BitmapImage bi = new BitmapImage();
                                        Uri uri2 = new Uri("/SydeMex.CyriTia.WPF;component/images/" + uri + ".gif", UriKind.Relative);
                                        bi.BeginInit();
                                        bi.UriSource = uri2;
                                        bi.EndInit();
                                        cell.ApplyTemplate();
                                        ((GridCell)cell).imKPI.Visibility = Visibility.Visible;
                                        ((GridCell)cell).imKPI.Source = bi;
                                        ((GridCell)cell).imKPI.ToolTip = dcell.Data.ToString();
                                    }
                                }

                                // Trend indices 0, 1 and 2 always use a fixed arrow image,
                                // whatever the value. Index 3 picks one of three images with the
                                // same -0.33 and 0.33 cut points as the status path. Here each
                                // name already carries its file extension.
                                if (address.Measure.IsKPI && address.MeasureMode.Mode == TMeasureShowModeType.smKPITrend && address.Measure.CubeMeasure.KPITrendImageIndex >= 0)
                                {
                                    if (RadarUtils.IsNumeric(dcell.Data))
                                    {
                                        var image = address.Measure.CubeMeasure.KPITrendImageIndex;
                                        double val = Convert.ToDouble(dcell.Data);
                                        string uri = "";
                                        if (image == 0)
                                            uri = "ArrowStandard.png";
                                        if (image == 1)
                                            uri = "ArrowAsc.png";
                                        if (image == 2)
                                            uri = "ArrowDesc.png";
                                        if (image == 3)
                                        {
                                            if (val < -0.33)
                                                uri = "k_f_b.gif";
                                            else
                                                if (val > 0.33)
                                                uri = "k_f_g.gif";
                                            else
                                                uri = "k_f_n.gif";
                                        }
                                        BitmapImage bi = new BitmapImage();
                                        Uri uri2 = new Uri("/SydeMex.CyriTia.WPF;component/images/" + uri, UriKind.Relative);
                                        bi.BeginInit();
                                        bi.UriSource = uri2;
                                        bi.EndInit();
                                        cell.ApplyTemplate();
                                        ((GridCell)cell).imKPI.Visibility = Visibility.Visible;
                                        ((GridCell)cell).imKPI.Source = bi;
                                        ((GridCell)cell).imKPI.ToolTip = dcell.Data.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Invalidating forces MeasureOverride to recompute column and row sizes from the new
            // controls.
            this.InvalidateMeasure();
            this.InvalidateArrange();

            // Reapplies every measure colour registered through AddMeasureColor or
            // SetMeasureColor. Reaching this point means cData is set, and OnApplyTemplate sets
            // cData and also creates this dictionary.
            foreach (string s in measuresColors.Keys)
            {
                DrawItemsForSelectedMeasure(s, measuresColors[s]);
            }
        }
        /// <summary>
        /// Добавляет цвет для меры
        /// </summary>
        /// <param name="measure">Имя меры</param>
        /// <param name="color">Градиент из 2 цветов от красного до зеленого</param>
        public void AddMeasureColor(string measure, LinearGradientBrush color)
        {
            // Keeps the first colour registered for a name and ignores null or empty names. The
            // dictionary only exists after OnApplyTemplate, and the new colour is not drawn until
            // the next Rebuild.
            if (string.IsNullOrEmpty(measure))
                return;
            if (measuresColors.ContainsKey(measure))
                return;
            measuresColors.Add(measure, color);
        }
        /// <summary>
        /// Добавляет цвет для меры
        /// </summary>
        /// <param name="measure">Имя меры</param>
        /// <param name="color">Градиент из 2 цветов от красного до зеленого</param>
        public void SetMeasureColor(string measure, LinearGradientBrush color)
        {           
            // Unlike AddMeasureColor, this replaces an existing entry, and a null name throws from
            // the dictionary. The change is drawn only at the next Rebuild.
            measuresColors[measure] = color;
        }
        /// <summary>
        /// Возвращает цвет для меры
        /// </summary>
        /// <param name="measure">Имя меры</param>
        public LinearGradientBrush GetMeasureColor(string measure)
        {
            // Throws KeyNotFoundException for a name that was never registered.
            return measuresColors[measure];
        }        

        /// <summary>
        /// Ranks every data-area cell within a group of cells that share the same header levels,
        /// and returns each rank from 0 to 1. The group key joins the level unique names, or the
        /// description when a level name is empty, of the header cells in the cell's row and
        /// column. For example, levels A and B give the key "A|B|". A group with values 10, 20 and
        /// 30 ranks them 0, 0.5 and 1.
        /// </summary>
        private Dictionary<ICell, double> UpdateCellRank()
        {
            Dictionary<string, List<ICell>> groups = new Dictionary<string, List<ICell>>();
            Dictionary<ICell, double> lrank = new Dictionary<ICell, double>();
            for (int i = Grid.CellSet.FixedRows; i < Grid.CellSet.RowCount; i++)
            {
                for (int j = Grid.CellSet.FixedColumns; j < Grid.CellSet.ColumnCount; j++)
                {
                    ICell cel = Grid.CellSet.Cells(j, i);
                    StringBuilder s = new StringBuilder();
                    for (int n = 0; n < Grid.CellSet.FixedColumns; n++)
                    {
                        ICell c = Grid.CellSet.Cells(n, i);
                        // Only a header cell at its own origin adds to the key. A header merged
                        // over several rows therefore marks only its first row, and the rows under
                        // it form groups of their own.
                        if (c.StartColumn == n && c.StartRow == i)
                        {
                            if (((IMemberCell)c).Member != null)
                            {
                                if (string.IsNullOrEmpty(((IMemberCell)c).Member.Level.UniqueName))
                                {
                                    s.Append(((IMemberCell)c).Description + "|");
                                }
                                else
                                {
                                    s.Append(((IMemberCell)c).Member.Level.UniqueName + "|");
                                }
                            }
                        }
                    }

                    for (int m = 0; m < Grid.CellSet.FixedRows; m++)
                    {
                        ICell c = Grid.CellSet.Cells(j, m);
                        if (c.StartColumn == j && c.StartRow == m)
                        {
                            if (((IMemberCell)c).Member != null)
                            {
                                if (string.IsNullOrEmpty(((IMemberCell)c).Member.Level.UniqueName))
                                {
                                    s.Append(((IMemberCell)c).Description + "|");
                                }
                                else
                                {
                                    s.Append(((IMemberCell)c).Member.Level.UniqueName + "|");
                                }
                            }
                        }
                    }

                    List<ICell> l;

                    if (!groups.TryGetValue(s.ToString(), out l))
                    {
                        l = new List<ICell>();
                        groups.Add(s.ToString(), l);
                    }
                    l.Add(cel);
                }
            }

            foreach (List<ICell> ll in groups.Values)
            {
                // The minimum starts at the largest double and the maximum at the most negative
                // one, so the first parsed value sets both.
                double min = Double.MaxValue;
                double max = Double.MinValue;
                bool hasMeasures = false;
                foreach (ICell c in ll)
                {
                    if (((IDataCell)c).Data != null)
                    {
                        double val = -1;
                        if (double.TryParse(((IDataCell)c).Data.ToString(), out val))
                        {
                            if (val > max)
                            {
                                max = val;
                            }
                            if (val < min)
                            {
                                min = val;
                            }
                            hasMeasures = true;
                        }
                    }
                }

                // When every value in a group is equal, or none parses, only the group's first
                // cell gets rank 1 and the others get no entry. Values that fail to parse never
                // get an entry.
                if (max == min || !hasMeasures)
                {
                    lrank.Add(ll[0], 1);
                    continue;
                }

                double denominator = max - min;

                foreach (ICell c in ll)
                {
                    if (((IDataCell)c).Data != null)
                    {
                        double val;
                        if (double.TryParse(((IDataCell)c).Data.ToString(), out val))
                            lrank.Add(c, (val - min) / denominator);
                    }
                }
            }
            return lrank;
        }

        /// <summary>
        /// Gives the cell's position in its measure's range, taken from the grid. For example, with
        /// range ends 0 and 200, a value of 50 ranks 0.25. It returns -1 when there is no data, no
        /// address or no range, or when the calculation throws, and it returns 1 when the two ends
        /// are equal.
        /// </summary>
        private double GetCellRank(Cell c)
        {
            IDataCell cell = (IDataCell)c.OLAPCell;
            if (cell != null)
            {
                if (cell.Data == null)
                {
                    return -1;
                }
                else
                {
                    if (cell.Address != null)
                    {
                        var range = c.OLAPCell.CellSet.Grid.GetMeasureRange(cell.Address);
                        if (range != null)
                        {
                            double parent = -1;
                            // In the percent modes the ranked value is read from the engine line
                            // at the same address, not from the percentage shown in the cell.
                            if (cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentRowTotal ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentColTotal ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentGrandTotal ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentParentColItem ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentParentRowItem)
                            {
                                object value = null;
                                TLine line = c.OLAPCell.CellSet.Grid.FEngine.GetMetaline(cell.Address.FLineID).GetLine(cell.Address.FHierID, cell.Address.Measure, cell.Address.MeasureMode);
                                if (line != null)
                                {
                                    line.GetCell(cell.Address, out value);
                                }
                                if (value != null)
                                {
                                    // This parse is outside the try block, so a value it cannot
                                    // read throws to the caller instead of returning -1.
                                    parent = double.Parse(value.ToString());
                                }
                            }
                            if (range.Item1 == range.Item2)
                                return 1;
                            try
                            {
                                if (cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentRowTotal ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentColTotal ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentGrandTotal ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentParentColItem ||
                                cell.Address.MeasureMode.Mode == TMeasureShowModeType.smPercentParentRowItem)
                                {
                                    // -1 marks a value that was not found. When the lookup failed,
                                    // or gave NaN or Infinity, control falls through to the final
                                    // return of -1.
                                    if (parent != -1 && !Double.IsNaN(parent) && !Double.IsInfinity(parent))
                                    {
                                        double val = parent;
                                        return (val - range.Item1) / (range.Item2 - range.Item1);
                                    }
                                }
                                else
                                {
                                    double val = Convert.ToDouble(cell.Data);
                                    return (val - range.Item1) / (range.Item2 - range.Item1);
                                }
                            }
                            catch { return -1;}
                        }
                    }
                }
            }

            return -1;
        }        

        /// <summary>
        /// Colours the text of data cells that show the named measure. Ranks come from
        /// UpdateCellRank over the whole data area, and each rank picks a colour from the gradient.
        /// A null brush resets the matched cells to black.
        /// </summary>
        internal void DrawItemsForSelectedMeasure(string MeasureName, LinearGradientBrush cellsColor)
        {           
            // The type test comes first in the filter, so the IDataCell casts run only on GridCell
            // and TotalGridCell controls.
            var items = this.cells.Where(item => (item is GridCell || item is TotalGridCell) && (((IDataCell)item.OLAPCell).Address != null && ((IDataCell)item.OLAPCell).Address.Measure != null
                && ((IDataCell)item.OLAPCell).Address.Measure.DisplayName == MeasureName)).ToList();

            Dictionary<ICell, double> lrank = UpdateCellRank();

            if (lrank != null)
                foreach (ICell c in lrank.Keys)
                {
                    double rank = lrank[c];
                    // Ranks between -1 and 0 become 0 and ranks above 1 become 1. Ranks of -1 or
                    // below fail the range test and leave the cell unchanged.
                    if (rank > -1 && rank < 0)
                        rank = 0;
                    if (rank > 1)
                        rank = 1;
                    if (rank >= 0 && rank <= 1)
                    {
                        if (cellsColor != null)
                        {
                            SolidColorBrush b = new SolidColorBrush(cellsColor.GetColor(rank));
                            // The control is matched by Address, and the colour is applied only
                            // when exactly one control matches.
                            List<Cell> forChange = items.Where(item => ((IDataCell)item.OLAPCell).Address == ((IDataCell)c).Address).ToList();
                            if (forChange != null && forChange.Count == 1)
                            {
                                forChange[0].Foreground = b;
                            }
                        }
                        else
                        {
                            // Without a brush the control is matched by cell identity instead of
                            // by address.
                            List<Cell> forChange = items.Where(item => item.OLAPCell == c).ToList();
                            if (forChange != null && forChange.Count == 1)
                            {
                                forChange[0].Foreground = Brushes.Black;
                            }
                        }
                    }
                }
                
            this.InvalidateMeasure();
            this.InvalidateArrange();
        }

        /// <summary>
        /// Measures each cell with unbounded space, then stores the largest desired height for each
        /// paged row and the largest desired width for each paged column. Cells that span several
        /// rows or columns do not widen them. Both arrays are recreated on every pass and read
        /// later by the panels and the selection clip.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if(Grid == null || Grid.CellSet == null)
                return Size.Empty;

            var ccon = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            colsSize = new double[Grid.CellSet.PagedColumnCount];
            rowsSize = new double[Grid.CellSet.PagedRowCount];

            foreach (Cell c in cells)
            {
                c.Measure(ccon);
                if (c.OLAPCell.RowSpan <= 1)
                    rowsSize[c.OLAPCell.PagedStartRow] = Math.Max(rowsSize[c.OLAPCell.PagedStartRow], c.DesiredSize.Height);

                if (c.OLAPCell.ColSpan <= 1)
                    colsSize[c.OLAPCell.PagedStartColumn] = Math.Max(colsSize[c.OLAPCell.PagedStartColumn], c.DesiredSize.Width);
            }

            // Widens the first column by 20 for each indent step of the most indented cell in
            // column 0. For example, a maximum indent of 3 adds 60.
            if (Grid.CellSet.ColumnCount > 0)
            {
                byte indent = 0;

                for (int j = 0; j < Grid.CellSet.RowCount; j++)
                {
                    ICell cll = Grid.CellSet.Cells(0, j);
                    indent = Math.Max(indent, cll.IndentOfCell());
                }
                
                colsSize[0] += indent * 20;
            }

            return base.MeasureOverride(constraint);
        }

        private bool _IsSelectionStarted;
        /// <summary>
        /// Rectangle drawn over the selected cells inside SelectionContainer.
        /// InvalidateSelectionObject creates it, moves it and removes it.
        /// </summary>
        internal SelectionObject _so;

        /// <summary>
        /// True between a successful StartSelectionProcess and EndSelectionProcess. ApplyStatus
        /// reads it to choose its hint.
        /// </summary>
        internal bool IsSelectionStarted
        {
            get { return _IsSelectionStarted; }
            set { _IsSelectionStarted = value; }
        }

        /// <summary>
        /// Chooses the control class from the cell's position and kind. The corner check runs
        /// first, so any cell in both the fixed rows and the fixed columns becomes a LevelCell.
        /// Member cells become pager, total or plain member cells. Total data cells become
        /// TotalGridCell, and everything else becomes GridCell.
        /// </summary>
        internal virtual Cell CreateCell(ICell cell)
        {
            if (cell.StartRow < Grid.CellSet.FixedRows && cell.StartColumn < Grid.CellSet.FixedColumns)
                return new LevelCell(Grid, cell);

            if (cell.CellType == TCellType.ctMember)
            {
                IMemberCell mcell = (IMemberCell)cell;
                if (mcell.IsPager)
                    return new PagerCell(Grid, cell);
                if (mcell.IsTotal)
                    return new TotalMemberCell(Grid, cell);
                return new MemberCell(Grid, cell);
            }

            if (cell.CellType == TCellType.ctData)
            {
                IDataCell dcell = (IDataCell)cell;
                if (dcell.IsTotal)
                    return new TotalGridCell(Grid, cell);
            }

            return new GridCell(Grid, cell);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Modifiers must equal Control alone, so Ctrl+Shift+C or Ctrl+Alt+A do nothing here.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.C:
                        CopyDataToClipBoard();                        
                        break;
                    case Key.A:
                        var newSelection = new Int32Rect();
                        newSelection.X = Grid.CellSet.FixedColumns;
                        newSelection.Y = Grid.CellSet.FixedRows;
                        // Ctrl+A selects from the first data cell and takes the remaining
                        // columns and rows as width and height.
                        newSelection.Width = Grid.CellSet.ColumnCount - newSelection.X;
                        newSelection.Height = Grid.CellSet.RowCount - newSelection.Y;

                        // With 2 fixed columns, 3 fixed rows and a 10 by 20 cell set, the new
                        // selection is X 2, Y 3, width 8 and height 17.
                        OnSelectionChanged(newSelection);
                        break;
                }
            }
            // Escape cancels in-place editing whenever a cell is being edited, whatever the
            // modifiers.
            if(e != null && editedCell != null)
            {
                if (e.Key == Key.Escape)
                {                    
                    editedCell.CancelEdit();
                }
            }
        }

        /// <summary>
        /// Fills one DataObject from three exports of the selected rectangle: Unicode text with the
        /// default cell text, plain text with data cells replaced by their raw values, and a
        /// bitmap. The first two record their errors in ex1 and the bitmap records its error in
        /// ex2. If both fail, the text error is rethrown; otherwise any error is shown and whatever
        /// was built still goes to the clipboard.
        /// </summary>
        internal void CopyDataToClipBoard()
        {
            TOLAPExport ex = null;
            DataObject data_object = null;
            MemoryStream stream = null;
            try
            {
                ex = Grid.OLAPExport;

                // Get the data.
                data_object = new DataObject();

                stream = null;

                Exception ex1 = null;
                Exception ex2 = null;

                // The selection rectangle is passed to the exporter as cell columns and rows, not
                // pixels.
                System.Drawing.Rectangle rec = new System.Drawing.Rectangle();
                rec.X = Selection.X;
                rec.Y = Selection.Y;
                rec.Width = Selection.Width;
                rec.Height = Selection.Height;
                try
                {
                    stream = new MemoryStream();
                    ex.ExportTo(stream, TConvertType.ctTXT, rec);
                    StreamReader sr = new StreamReader(stream);
                    // Rewinds the stream so the reader starts at the beginning of what the export
                    // wrote.
                    sr.BaseStream.Position = 0;
                    string data = sr.ReadToEnd();
                    data_object.SetData(DataFormats.UnicodeText, data);                    
                }
                catch (Exception e)
                {
                    ex1 = e;
                }

                try
                {
                    try
                    {
                        stream = new MemoryStream();
                        // The value-substituting handler is attached only for this second pass.
                        // Detaching later with a new delegate works because delegates compare by
                        // target and method.
                        ex.OnEventExportCell+=new TEventExportCell(oe_OnEventExportCell);
                        ex.ExportTo(stream, TConvertType.ctTXT, rec);
                        StreamReader sr = new StreamReader(stream);
                        sr.BaseStream.Position = 0;
                        string data = sr.ReadToEnd();
                        data_object.SetData(DataFormats.Text, data);
                    }
                    catch (Exception e)
                    {
                        ex1 = e;
                    }
                }
                finally
                {
                    if(ex != null)
                        ex.OnEventExportCell -=new TEventExportCell(oe_OnEventExportCell);            
                }

                try
                {
                    stream = new MemoryStream();
                    ex.ExportTo(stream, TConvertType.ctBMP, rec);
                    // A bitmap is offered only when the export actually wrote bytes.
                    if (stream.Length > 0)
                    {
                        System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(stream);
                        data_object.SetData(DataFormats.Bitmap, bmp);
                        bmp = null;
                    }
                }
                catch (Exception e)
                {
                    ex2 = e;
                }

                // When both kinds of export fail, nothing is copied and the text error propagates.
                if (ex1 != null && ex2 != null)
                    throw ex1;

                if (ex1 != null)
                    Windows.Show(ex1.Message, null, MessageBoxButton.OK, MessageBoxImage.None);

                if (ex2 != null)
                    Windows.Show(ex2.Message, null, MessageBoxButton.OK, MessageBoxImage.None);
                
                // Copy the data to the Clipboard.
                Clipboard.Clear();
                // Passing true asks the clipboard to keep the data after this application exits.
                Clipboard.SetDataObject(data_object, true);
            }
            finally
            {
                if (stream != null) 
                {
                    stream.Close();
                    stream = null; 
                }
                if (ex != null)
                    ex = null;
                data_object = null;
            }
        }

        /// <summary>
        /// During the plain-text export, data cells are written with their Value instead of their
        /// formatted text. Other cell types keep the default text.
        /// </summary>
        private void oe_OnEventExportCell(object sender, TEventExportCellArgs e)
        {
            if (e.Cell != null)
            {
                if (e.Cell.CellType == TCellType.ctData)
                {
                    e.Text = e.Cell.Value;
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Ends a drag and returns to Normal mode. The selection itself stays. Chart mode ignores
        /// the call.
        /// </summary>
        internal void EndSelectionProcess(MouseEventArgs e)
        {
            if (Grid.CellsetMode == TCellsetMode.cmChart)
                return;

            IsSelectionStarted = false;
            firstSelectedCell = null;
            Mode = TInternalGridMode.Normal;
        }

        /// <summary>
        /// Selects the whole span of the clicked cell and makes it the anchor. For example, a cell
        /// at column 4, row 2 spanning two columns gives the rectangle (4, 2, 2, 1). Nothing
        /// happens in chart mode or while Mode is Animatoin.
        /// </summary>
        internal void StartSelectionProcess(SelectableCell selectableCell)
        {
            if (Grid.CellsetMode == TCellsetMode.cmChart)
                return;

            if (Mode == TInternalGridMode.Animatoin)
                return;

            OnSelectionChanged( new Int32Rect(selectableCell.OLAPCell.StartColumn,
                selectableCell.OLAPCell.StartRow, selectableCell.OLAPCell.ColSpan, selectableCell.OLAPCell.RowSpan));

            // The selection is marked as started only when the new rectangle is not empty.
            IsSelectionStarted = Selection != Int32Rect.Empty;

            firstSelectedCell = selectableCell.OLAPCell;

            Mode = TInternalGridMode.Select;
        }

        /// <summary>
        /// Extends the selection from the anchor to the cell under the mouse. ASelectableCell
        /// replaces the hit cell, but only after the hit test found some cell. firstSelectedCell
        /// must be set by StartSelectionProcess first.
        /// </summary>
        internal void ContinueSelectionProcess(MouseEventArgs e, SelectableCell ASelectableCell)
        {
            if (Grid.CellsetMode == TCellsetMode.cmChart)
                return;

            var clickPoint = Mouse.GetPosition(this);

            cData.GetCoord(this);

            var tres = VisualTreeHelper.HitTest(cData, clickPoint);
            if (tres == null)
                return;

            var selectableCell = GetCell<SelectableCell>(tres);
            if (selectableCell == null)
                return;

            if(ASelectableCell != null)
                selectableCell = ASelectableCell;

            // The rectangle covers the anchor and current start positions, inclusive. For example,
            // anchor (5, 3) and current (2, 7) give X 2, Y 3, width 4 and height 5. Only start
            // positions are used, so the far span of a merged corner cell is not added.
            var newSelection = new Int32Rect(
                Math.Min(selectableCell.OLAPCell.StartColumn, firstSelectedCell.StartColumn),
                Math.Min(selectableCell.OLAPCell.StartRow, firstSelectedCell.StartRow),
                Math.Abs(selectableCell.OLAPCell.StartColumn - firstSelectedCell.StartColumn) + 1,
                Math.Abs(selectableCell.OLAPCell.StartRow - firstSelectedCell.StartRow) + 1);

            OnSelectionChanged(newSelection);
        }

        /// <summary>
        /// Returns the first element of type T in the sequence that WalkToParent yields from the
        /// hit visual, or null when there is none.
        /// </summary>
        T GetCell<T>(HitTestResult res)
            where T : class
        {
            return res.VisualHit.WalkToParent().FirstOrDefault(item => item is T) as T;
        }

        /// <summary>
        /// Does nothing when the rectangle is unchanged. Otherwise it stores the rectangle, raises
        /// SelectionChanged and clears the old tints. The brush is rebuilt before
        /// InvalidateSelectionObject, because that call can run DrawSelectedCells, which samples
        /// brushC. The clip is computed last, once the rectangle has its new place.
        /// </summary>
        private void OnSelectionChanged(Int32Rect newSelection)
        {
            if (Selection != newSelection)
            {
                Selection = newSelection;

                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);

                if (clist != null)
                {              
                    foreach (ICell c in clist)
                    {
                        // Each tinted cell is found again by Address, and its background is reset
                        // only when exactly one control matches.
                        List<Cell> forChange = cells.Where(item => item.OLAPCell is IDataCell && ((IDataCell)item.OLAPCell).Address == ((IDataCell)c).Address).ToList();
                        if (forChange != null && forChange.Count == 1)
                        {
                            forChange[0].Background = Brushes.Transparent;
                        }
                    }                    
                    clist.Clear();
                }

                InitBrush();
                InvalidateSelectionObject();
                InvalidateSelectionClip();
            }
        }
        
        /// <summary>
        /// All setup happens in the static constructor and in OnApplyTemplate.
        /// </summary>
        public InternalGrid()
        {
            
        }

        /// <summary>
        /// Calls to this method take effect only in builds that define DEBUG, and its body is
        /// empty.
        /// </summary>
        [Conditional("DEBUG")]
        static void Test(SelectableCell cell, Int32Rect newSelection)
        {
        }

        /// <summary>
        /// Ranks only the cells listed in ilist, using the same header-level groups as
        /// UpdateCellRank, so the minimum and maximum come from listed cells alone. A listed cell
        /// counts only when exactly one listed entry has its Address. When a group has a single
        /// listed cell with flat or missing values, that cell gets rank 1.
        /// </summary>
        Dictionary<ICell, double> UpdateCellColorIndex(List<ICell> ilist)
        {
            Dictionary<string, List<ICell>> groups = new Dictionary<string, List<ICell>>();
            Dictionary<ICell, double> lrank = new Dictionary<ICell, double>();
            for (int i = Grid.CellSet.FixedRows; i < Grid.CellSet.RowCount; i++)
            {
                for (int j = Grid.CellSet.FixedColumns; j < Grid.CellSet.ColumnCount; j++)
                {
                    ICell cel = Grid.CellSet.Cells(j, i);
                    StringBuilder s = new StringBuilder();
                    for (int n = 0; n < Grid.CellSet.FixedColumns; n++)
                    {
                        ICell c = Grid.CellSet.Cells(n, i);
                        if (c.StartColumn == n && c.StartRow == i)
                        {
                            if (((IMemberCell)c).Member != null)
                            {
                                if (string.IsNullOrEmpty(((IMemberCell)c).Member.Level.UniqueName))
                                {
                                    s.Append(((IMemberCell)c).Description + "|");
                                }
                                else
                                {
                                    s.Append(((IMemberCell)c).Member.Level.UniqueName + "|");
                                }
                            }
                        }
                    }

                    for (int m = 0; m < Grid.CellSet.FixedRows; m++)
                    {
                        ICell c = Grid.CellSet.Cells(j, m);
                        if (c.StartColumn == j && c.StartRow == m)
                        {
                            if (((IMemberCell)c).Member != null)
                            {
                                if (string.IsNullOrEmpty(((IMemberCell)c).Member.Level.UniqueName))
                                {
                                    s.Append(((IMemberCell)c).Description + "|");
                                }
                                else
                                {
                                    s.Append(((IMemberCell)c).Member.Level.UniqueName + "|");
                                }
                            }
                        }
                    }

                    List<ICell> l;

                    if (!groups.TryGetValue(s.ToString(), out l))
                    {
                        l = new List<ICell>();
                        groups.Add(s.ToString(), l);
                    }
                    l.Add(cel);                    
                }
            }

            foreach (List<ICell> ll in groups.Values)
            {
                double min = Double.MaxValue;
                double max = Double.MinValue;                
                bool hasMeasures = false;
                foreach (ICell c in ll)
                {
                    List<ICell> s = ilist.Where(item => ((IDataCell)item).Address == ((IDataCell)c).Address).ToList();
                    if (s != null && s.Count == 1)
                    {
                        if (((IDataCell)c).Data != null)
                        {
                            double val = Convert.ToDouble(((IDataCell)c).Data);
                            if (val > max)
                            {
                                max = val;
                            }
                            if (val < min)
                            {
                                min = val;
                            }
                            hasMeasures = true;
                        }
                    }
                }

                // A group that is flat but has more than one cell falls through with a zero
                // denominator. For example, two listed cells worth 5 each get 0/0, which is NaN,
                // and DrawSelectedCells then leaves them untinted.
                if (max == min || !hasMeasures)
                {
                    if (ll.Count == 1 && ilist.Contains(ll[0]))
                    {
                        lrank.Add(ll[0], 1);
                        continue;
                    }
                }

                double denominator = max - min;

                foreach (ICell c in ll)
                {
                    List<ICell> s = ilist.Where(item => ((IDataCell)item).Address == ((IDataCell)c).Address).ToList();
                    if (s != null && s.Count == 1)
                    {
                        if (((IDataCell)c).Data != null)
                        {
                            double val = Convert.ToDouble(((IDataCell)c).Data);
                            lrank.Add(c, (val - min) / denominator);
                        }
                    }
                }
            }
            return lrank;
        }

        /// <summary>
        /// Tints the data cells inside the selection rectangle, given in this control's
        /// coordinates, when Shift or Ctrl is held. A cell counts when the rectangle contains the
        /// quarter box from its origin to half its width and height. Only cells whose data parses
        /// as a double are added, and any parse exception is swallowed.
        /// </summary>
        private void DrawSelectedCells(double px, double py, double width, double height)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                var r1 = new Rect(px, py, width, height);
                for (int n = 0; n < cells.Count; n++)
                {
                    if (cells[n] is GridCell || cells[n] is TotalGridCell)
                    {
                        if (r1.Contains(new Rect(
                            cells[n].GetCoord(this),
                            new Size(cells[n].ActualWidth / 2, cells[n].ActualHeight / 2))))
                        {
                            try
                            {
                                double d = Double.Parse(((IDataCell)cells[n].OLAPCell).Data.ToString());
                                clist.Add(cells[n].OLAPCell);
                            }
                            catch { }
                        }
                    }
                }

                // If Shift and Ctrl are both held, each cell is added to clist twice. The Count ==
                // 1 checks in UpdateCellColorIndex then fail, and no rank comes back.
                Dictionary<ICell, double> lrank = UpdateCellColorIndex(clist);

                foreach (ICell c in lrank.Keys)
                {
                    double rank = lrank[c];
                    if (rank > -1 && rank < 0)
                        rank = 0;
                    if (rank > 1)
                        rank = 1;
                    if (rank >= 0 && rank <= 1)
                    {
                        List<Cell> forChange = cells.Where(item => item.OLAPCell is IDataCell && ((IDataCell)item.OLAPCell).Address == ((IDataCell)c).Address).ToList();                        
                        if(forChange != null && forChange.Count==1)
                        {
                            // The gradient runs along the width from 10% to the right edge, red at
                            // offset 0 and white at the rank. For example, rank 0.5 completes the
                            // fade at 55% of the cell width, and beyond that the cell stays white.
                            LinearGradientBrush lgb = new LinearGradientBrush();
                            lgb.StartPoint = new Point(.1, 0);
                            lgb.EndPoint = new Point(1, 0);
                            GradientStopCollection gsc = new GradientStopCollection();
                            gsc.Add(new GradientStop(Colors.Red, 0));
                            gsc.Add(new GradientStop(Colors.White, rank));
                            
                            lgb.GradientStops = gsc;
                        
                            forChange[0].Background = lgb;
                        }                                                 
                    }
                }                
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                var r1 = new Rect(px, py, width, height);
                for (int n = 0; n < cells.Count; n++)
                {
                    if (cells[n] is GridCell || cells[n] is TotalGridCell)
                    {
                        if (r1.Contains(new Rect(
                            cells[n].GetCoord(this),
                            new Size(cells[n].ActualWidth / 2, cells[n].ActualHeight / 2))))
                        {
                            try
                            {
                                double d = Double.Parse(((IDataCell)cells[n].OLAPCell).Data.ToString());
                                clist.Add(cells[n].OLAPCell);
                            }
                            catch { }
                        }
                    }
                }

                Dictionary<ICell, double> lrank = UpdateCellColorIndex(clist);

                foreach (ICell c in lrank.Keys)
                {
                    double rank = lrank[c];
                    if (rank > -1 && rank < 0)
                        rank = 0;
                    if (rank > 1)
                        rank = 1;
                    if (rank >= 0 && rank <= 1)
                    {
                        // The Ctrl tint samples brushC: red at rank 0, yellow at 0.5 and green at
                        // 1.
                        SolidColorBrush b = new SolidColorBrush(brushC.GetColor(rank));

                        List<Cell> forChange = cells.Where(item => item.OLAPCell is IDataCell && ((IDataCell)item.OLAPCell).Address == ((IDataCell)c).Address).ToList();
                        if (forChange != null && forChange.Count == 1)
                        {
                            forChange[0].Background = b;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recreated on every selection change. DrawSelectedCells samples it by rank for the Ctrl
        /// tint.
        /// </summary>
        void InitBrush()
        {
            brushC = new LinearGradientBrush();
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(Colors.Red, 0));
            gsc.Add(new GradientStop(Colors.Yellow, 0.5));
            gsc.Add(new GradientStop(Colors.Green, 1));
            brushC.GradientStops = gsc;
        }

        /// <summary>
        /// Adds the scroll offset from the last ScrollChanged event to both corner points before
        /// the selection rectangle is placed.
        /// </summary>
        void DEBUG_Changer(ref Point p1, ref Point p2)
        {
            Point offSet = new Point(svPosition.X, svPosition.Y);
            p1.Offset(offSet.X, offSet.Y);
            p2.Offset(offSet.X, offSet.Y);
        }

        /// <summary>
        /// Clears the selection through OnSelectionChanged, so listeners are told and the rectangle
        /// is removed. Chart mode ignores the call.
        /// </summary>
        internal void CancelSelection()
        {
            if (Grid.CellsetMode == TCellsetMode.cmChart)
                return;
            
            OnSelectionChanged(Int32Rect.Empty);
        }

        /// <summary>
        /// Red, yellow and green gradient. It stays null until the first selection change calls
        /// InitBrush.
        /// </summary>
        private LinearGradientBrush brushC;

        /// <summary>
        /// Keeps the selection rectangle in step with Selection. It is removed when the selection
        /// is empty; otherwise it is created if needed and placed over the visible cells at the
        /// selection corners. Hidden edge rows and columns are skipped inward. For example, rows 3
        /// to 6 with row 3 hidden and row 4 visible start at row 4. An edge with no visible
        /// replacement becomes -1, and the rectangle stays hidden.
        /// </summary>
        void InvalidateSelectionObject()
        {
            if (Selection == Int32Rect.Empty && _so != null)
            {
                SelectionContainer.Children.Remove(_so);
                _so = null;
            }

            if (Selection != Int32Rect.Empty)
            {
                if (_so == null)
                {
                    _so = new SelectionObject(this);
                    SelectionContainer.Children.Add(_so);
                }

                int startRow = Selection.Y;
                if (!Grid.CellSet.IsRowVisible(startRow))
                {
                    for (int i = startRow + 1; i < Selection.Y + Selection.Height - 1; i ++)
                    {
                        if (Grid.CellSet.IsRowVisible(i))
                        {
                            startRow = i;
                            break;
                        }
                    }

                    if (!Grid.CellSet.IsRowVisible(startRow))
                    {
                        startRow = -1;
                    }
                }

                int startColumn = Selection.X;
                if (!Grid.CellSet.IsColumnVisible(startColumn))
                {
                    for (int i = startColumn + 1; i < Selection.X + Selection.Width - 1; i++)
                    {
                        if (Grid.CellSet.IsColumnVisible(i))
                        {
                            startColumn = i;
                            break;
                        }
                    }

                    if (!Grid.CellSet.IsColumnVisible(startColumn))
                    {
                        startColumn = -1;
                    }
                }

                // The finish edge is searched backward only down to the start edge, and only when
                // a visible start row or column was found.
                int finishRow = Selection.Y + Selection.Height - 1;
                if (startRow >= 0 && !Grid.CellSet.IsRowVisible(finishRow))
                {
                    for (int i = finishRow - 1; i >= startRow; i--)
                    {
                        if (Grid.CellSet.IsRowVisible(i))
                        {
                            finishRow = i;
                            break;
                        }
                    }

                    if (!Grid.CellSet.IsRowVisible(finishRow))
                    {
                        finishRow = -1;
                    }
                }

                int finishColumn = Selection.X + Selection.Width - 1;
                if (startColumn >= 0 && !Grid.CellSet.IsColumnVisible(finishColumn))
                {
                    for (int i = finishColumn - 1; i >= startColumn; i--)
                    {
                        if (Grid.CellSet.IsColumnVisible(i))
                        {
                            finishColumn = i;
                            break;
                        }
                    }

                    if (!Grid.CellSet.IsColumnVisible(finishColumn))
                    {
                        finishColumn = -1;
                    }
                }

                // Hidden by default, and shown again only when controls covering both corners are
                // found.
                _so.Visibility = Visibility.Hidden;
                if (startColumn >= 0 && startRow >= 0 && finishRow >= 0 && finishColumn >= 0)
                {
                    // The start and finish controls are found by span, so a merged cell covering
                    // the corner position counts.
                    var startingCell = cells.FirstOrDefault(item =>
                        startRow >= item.OLAPCell.StartRow && startRow < (item.OLAPCell.StartRow + item.OLAPCell.RowSpan) &&
                        startColumn >= item.OLAPCell.StartColumn && startColumn < (item.OLAPCell.StartColumn + item.OLAPCell.ColSpan));

                    var finishingCell = cells.FirstOrDefault(item =>
                        finishRow >= item.OLAPCell.StartRow && finishRow < (item.OLAPCell.StartRow + item.OLAPCell.RowSpan) &&
                        finishColumn >= item.OLAPCell.StartColumn && finishColumn < (item.OLAPCell.StartColumn + item.OLAPCell.ColSpan));

                    if (startingCell != null && finishingCell != null)
                    {
                        var sp = startingCell.GetCoord(this);
                        var ep = finishingCell.GetCoord(this);

                        DEBUG_Changer(ref sp, ref ep);

                        Canvas.SetLeft(_so, sp.X);
                        Canvas.SetTop(_so, sp.Y);

                        // The size runs from the start control's origin to the far edge of the
                        // finish control. For example, origins at x 100 and 300 with a finish
                        // width of 80 give a width of 280.
                        _so.Width = (ep.X - sp.X) + finishingCell.ActualWidth;
                        _so.Height = (ep.Y - sp.Y) + finishingCell.ActualHeight;

                        _so.Visibility = Visibility.Visible;
                        DrawSelectedCells(sp.X, sp.Y, _so.Width, _so.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Clips away the part of the selection rectangle that scrolls under the frozen headers.
        /// prv and plh are the total height of the fixed rows and the total width of the fixed
        /// columns, taken from the last measure pass. For example, with 120 of fixed columns, a
        /// rectangle at x 150 and a horizontal scroll of 100, a left strip of max(0, 100 - (150 -
        /// 120)) = 70 is excluded.
        /// </summary>
        void InvalidateSelectionClip()
        {
            if (_so != null)
            {
                var prv = CellsPanel.PartialSum(rowsSize, 0, Grid.CellSet.FixedRows);
                var plh = CellsPanel.PartialSum(colsSize, 0, Grid.CellSet.FixedColumns);

                var csp = _so.GetCoord(cData);

                var gg = new CombinedGeometry();
                gg.GeometryCombineMode = GeometryCombineMode.Exclude;
                gg.Geometry1 = new RectangleGeometry(new Rect(0, 0, DesiredSize.Width, DesiredSize.Height));
                gg.Geometry2 = new RectangleGeometry(new Rect(0, 0, Math.Max(0, svPosition.X - (csp.X - plh)), ActualHeight));

                var gg2 = new CombinedGeometry();
                gg2.GeometryCombineMode = GeometryCombineMode.Exclude;
                gg2.Geometry1 = gg;
                gg2.Geometry2 = new RectangleGeometry(new Rect(0, 0, ActualWidth, Math.Max(0, svPosition.Y - (csp.Y - prv))));

                _so.Clip = gg2;
            }
        }

        /// <summary>
        /// Reads the named template parts and points each CellsPanel back to this control. A
        /// missing part or one of the wrong type fails here. The colour dictionary is created anew,
        /// so colours registered before a template is reapplied are lost. Rebuild is called last,
        /// because the panels it fills exist only from this point.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            sv = (ScrollViewer) GetTemplateChild("sv");

            cData = (CellsPanel) GetTemplateChild("cData");
            cData.IGrid = this;
            cCols = (CellsPanel) GetTemplateChild("cCols");
            cCols.IGrid = this;
            cRows = (CellsPanel) GetTemplateChild("cRows");
            cRows.IGrid = this;
            cLevels = (CellsPanel) GetTemplateChild("cLevels");
            cLevels.IGrid = this;
            cChangeCellSize = (Canvas) GetTemplateChild("cChangeCellSize");
            lDivider = (Line) GetTemplateChild("lDivider");

            cChangeCellSizeY = (Canvas)GetTemplateChild("cChangeCellSizeY");
            lDividerY = (Line)GetTemplateChild("lDividerY");

            SelectionContainer = (Canvas)GetTemplateChild("SelectionContainer");
            
            var bb1 = (Image)GetTemplateChild("imEval");
            bb1.Visibility = Visibility.Visible;          
            measuresColors = new Dictionary<string, LinearGradientBrush>();
            sv.ScrollChanged += new ScrollChangedEventHandler(sv_ScrollChanged);

            Rebuild();
        }

        /// <summary>
        /// Records the new offset and viewport, clips the selection again, and asks cData to
        /// arrange itself again.
        /// </summary>
        internal virtual void sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            svPosition = new Point(e.HorizontalOffset, e.VerticalOffset);
            svViewArea = new Point(e.ViewportWidth, e.ViewportHeight);

            InvalidateSelectionClip();
            cData.InvalidateArrange();
        }

        /// <summary>
        /// Empties the list even when no template has been applied. Clearing cData also detaches
        /// the three header panels nested in it, so they are added back after every clear.
        /// </summary>
        internal virtual void Clear()
        {
            cells.Clear();

            if (cData == null)
                return;

            cData.Children.Clear();
            cCols.Children.Clear();
            cRows.Children.Clear();
            cLevels.Children.Clear();

            cData.Children.Add(cCols);
            cData.Children.Add(cRows);
            cData.Children.Add(cLevels);
        }

        /// <summary>
        /// A dropped measure is pivoted from the tree area into the row area. A dropped hierarchy
        /// is appended to the date group area if it is a date hierarchy, or to the tree otherwise.
        /// It is then expanded to the next hierarchy when that area calculates automatically.
        /// </summary>
        void IDragDropReceiver.Drop(IDraggableObject draggedControl)
        {
            if (draggedControl.Item is TMeasure)
                Grid.PivotingP((TMeasure)draggedControl.Item, TLayoutArea.laRow, null, TLayoutArea.laTree);

            if (draggedControl.Item is THierarchy)
            {
                THierarchy h = (THierarchy) draggedControl.Item;

                Grid.PivotingLast(h, (h.IsDate) ? TLayoutArea.laDimGroup : TLayoutArea.laTree);           

                if (Grid.CalcBehavior((h.IsDate) ? TLayoutArea.laDimGroup : TLayoutArea.laTree) == TCalcBeh.cbAuto)
                    Grid.CellSet.ExpandAllHierarchies(TPossibleDrillActions.esNextHierarchy, h.IsDate, !h.IsDate);
            }
        }

        /// <summary>
        /// Accepts only items dragged from the tree area. The drop target is this control's bounds
        /// relative to Grid; otherwise it returns Rect.Empty, which refuses the drop.
        /// </summary>
        Rect IDragDropReceiver.AllowDrop(IDraggableObject draggedControl)
        {
            if (draggedControl.Area != TLayoutArea.laTree)
                return Rect.Empty;

            return new Rect(this.GetCoord(Grid), new Size(this.ActualWidth, this.ActualHeight));
        }

        string IStatusable.ApplyStatus(IEnumerable<UIElement> list)
        {
            // Ignores the list. It returns one resource hint while a selection is in progress and
            // another otherwise.
            return IsSelectionStarted ? RadarUtils.GetResStr("hint_PressCtrlOrShift") : RadarUtils.GetResStr("hint_RightClickTheCell2");
        }
        /// <summary>
        /// contains colors for measures
        /// </summary>
        private Dictionary<string, LinearGradientBrush> measuresColors;
        /// <summary>
        /// Template parts assigned in OnApplyTemplate. They stay null until then, which is why
        /// Rebuild and Clear check cData.
        /// </summary>
        internal ScrollViewer sv;
        internal CellsPanel cData, cRows, cCols, cLevels;
        internal Canvas cChangeCellSize, cChangeCellSizeY;
        internal Line lDivider, lDividerY;
        /// <summary>
        /// Canvas hosting the selection rectangle _so.
        /// </summary>
        private Canvas SelectionContainer;

        /// <summary>
        /// Widths indexed by paged column and heights indexed by paged row, rebuilt by every
        /// MeasureOverride. PartialSum over them gives the extent of the fixed headers.
        /// </summary>
        internal double[] colsSize;
        internal double[] rowsSize;

        private TCyriTia.ProgressHelper progressHelper;
        /// <summary>
        /// Cell currently being edited in place. Escape in OnKeyDown cancels its edit.
        /// </summary>
        internal GridCell editedCell = null;

        private TInternalGridMode _mode;

        /// <summary>
        /// Set to Select by StartSelectionProcess and back to Normal by EndSelectionProcess. While
        /// it is Animatoin, no new selection starts.
        /// </summary>
        internal TInternalGridMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
    }
}
