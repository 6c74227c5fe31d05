namespace SydeMex.CyriTia.WPF
{
    /// <summary>A grid of cells: the fixed (header) rows and columns first, then the data.</summary>
    public interface ICellSet
    {
        int FixedRows { get; }
        int FixedColumns { get; }
        int RowCount { get; }
        int ColumnCount { get; }
        ICell Cells(int Column, int Row);
    }
}
