using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A cell of a cell set: its kind, place and span, and its text.</summary>
    public interface ICell
    {
        TCellType CellType { get; }
        TCellSet CellSet { get; }
        int StartColumn { get; }
        int StartRow { get; }
        int ColSpan { get; }
        int RowSpan { get; }
        /// <summary>The start column among the columns of the current pages.</summary>
        int PagedStartColumn { get; }
        int PagedStartRow { get; }
        /// <summary>The text the cell shows.</summary>
        string Value { get; }
        string Description { get; }
    }
}
