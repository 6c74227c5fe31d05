using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// An object shown in the cube editor's property grid whose display field is picked from the
    /// columns of its source table: the editor hands it the map from table name to column names.
    /// </summary>
    public interface IPropertyGridLinker
    {
        string DataTable { get; }
        string DisplayField { get; set; }
        Dictionary<string, IList<string>> TableToIDFields { get; set; }
    }
}
