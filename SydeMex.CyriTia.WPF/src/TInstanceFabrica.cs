/*
 * Abstract factory tied to one grid: a concrete TInstanceFabrica supplies the cell set, the cells,
 * the exporters, the print exporter and the PDF hooks for its grid type. TInstanceFabrica<T> keeps
 * the grid given at construction and exposes it typed as Grid and as TOLAPGridGeneric through
 * GridGeneral, which GetOLAPExportBase passes to a new TOLAPExport.
 */
using System.Xml.Serialization;
using System.Windows;
using SydeMex.CyriTia.WPF.Common;
using System.Drawing;
using pdfLib;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal abstract class TInstanceFabricaBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TInstanceFabricaBase()
        {
        }
    }

    internal abstract class TInstanceFabrica : TInstanceFabricaBase
    {
        public abstract TOLAPGridGeneric GridGeneral { get; }

        internal abstract void PrepareExportToPDF(TExportToPDF ATExportToPDF);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TOLAPExport GetOLAPExportBase()
        {
            return new TOLAPExport(GridGeneral);
        }
        internal abstract TExportToPrintBase GetExportToPrint(TOLAPExportBase AOLAPExport);

        internal abstract TCellSet CreateCellset();

        /// <summary>
        /// Both overloads return a TCell for ACell at ACol, ARow; the second also receives a
        /// Rectangle.
        /// </summary>
        internal abstract TCell GetCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY);
        internal abstract TCell GetCell(TCells2Dim ACells2Dim, TExportBase A, ICell ACell, int ACol, int ARow, int ADeltaX, int ADeltaY, Rectangle ARect);

        /// <summary>
        /// Empty by default, so a subclass that does not override it leaves ACells2Dim as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void InsertAddingCells(TCells2Dim ACells2Dim)
        {
        }

        internal abstract TExportBase GetExporter(TConvertType AConvertType, TOLAPGridGeneric AGrid, TOLAPExportBase OE);

        internal abstract void ChangeCell(TExportToPDF AExportToPDFBase, TCell ACell, pdfPage pdfpage, rectangleElement pdfrect);
    }

    internal abstract class TInstanceFabrica<T> : TInstanceFabrica where T : TOLAPGridGeneric
    {
        /// <summary>
        /// Public field, so the grid can be replaced after construction; Grid and GridGeneral read
        /// this field on every access.
        /// </summary>
        public T _Grid;
        public T Grid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Grid; }
        }

        public override TOLAPGridGeneric GridGeneral
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Grid; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TInstanceFabrica(T AGrid)
        {
            _Grid = AGrid;
        }
    }
}
