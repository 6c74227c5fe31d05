using System.Collections.Generic;
using System.Data;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A value cell: the cube cell at the crossing of a row and a column header.</summary>
    public interface IDataCell : ICell
    {
        ICubeAddress Address { get; }
        /// <summary>The value (null for an empty cell).</summary>
        object Data { get; }
        bool IsTotal { get; }
        IMemberCell RowMember { get; }
        IMemberCell ColumnMember { get; }
        List<TCubeAction> CubeActions { get; }
        string Comment { get; set; }
        void Writeback(object NewValue, TWritebackMethod Method);
        void Drillthrough(DataTable dataTable, string Statement);
        void Drillthrough(DataTable dataTable, int RowsToFetch, TDrillThroughMethod Method);
    }
}
