/*
 * Supplies export cells for the axes of a chart grid. Each cell sits at its export point with a
 * span of one and no text, and its image comes from the chart grid that owns the cell set, chosen
 * by zone. Subclasses override the position, spans, text or image.
 */
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF.Chart
{
    /// <summary>
    /// An export cell of a chart grid at an export position: the X axis under a chart column
    /// (MeasuresHeader) or the Y axis beside a chart row (RowRightHeader), as an image; other
    /// zones are empty.
    /// </summary>
    internal class T_CellExportChartBase : ICell, IImagable
    {
        protected readonly TCellSet fCellSet;
        protected readonly TExportPoints fPoints;
        protected readonly TChartGridZone fZone;

        public T_CellExportChartBase(TCellSetExport AOwner, TExportPoints APoints, TChartGridZone AZone)
            : this(AOwner.CellSet, APoints, AZone)
        {
        }

        public T_CellExportChartBase(TCellSet ACellSet, TExportPoints APoints, TChartGridZone AZone)
        {
            fCellSet = ACellSet;
            fPoints = APoints;
            fZone = AZone;
        }

        /// <summary>
        /// The cast assumes the cell set's grid is a TOLAPChart, so reading an image on any other
        /// grid throws InvalidCastException.
        /// </summary>
        protected TOLAPChart Chart { get { return (TOLAPChart)fCellSet.Grid; } }

        public virtual TCellType CellType { get { return TCellType.ctImage; } }
        public TCellSet CellSet { get { return fCellSet; } }
        public virtual int StartColumn { get { return fPoints.Col; } }
        public virtual int StartRow { get { return fPoints.Row; } }
        public virtual int ColSpan { get { return 1; } }
        public virtual int RowSpan { get { return 1; } }
        /// <summary>
        /// Paged positions equal the unpaged ones, so paging shifts nothing for these cells.
        /// </summary>
        public int PagedStartColumn { get { return StartColumn; } }
        public int PagedStartRow { get { return StartRow; } }
        public virtual string Value { get { return string.Empty; } }
        public virtual string Description { get { return Value; } }

        public virtual System.Drawing.Image Image
        {
            get
            {
                switch (fZone)
                {
                    case TChartGridZone.MeasuresHeader:
                        // Export points count from the grid's top-left corner, so subtracting the
                        // fixed columns gives the chart column index; for example, ColReal 5 with
                        // 2 fixed columns gives chart column 3.
                        return Chart.GetImageListX(fPoints.ColReal - fCellSet.FixedColumns);
                    case TChartGridZone.RowRightHeader:
                        return Chart.GetImageListY(fPoints.RowReal - fCellSet.FixedRows);
                    default:
                        return null;
                }
            }
        }
    }
}
