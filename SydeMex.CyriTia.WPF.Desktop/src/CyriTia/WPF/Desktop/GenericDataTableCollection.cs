/*
 * List of tables whose name indexer returns the first table with that TableName, or null.
 */
using System.Collections.Generic;
using System.Linq;

namespace SydeMex.CyriTia.WPF.Desktop
{
    public class GenericDataTableCollection : System.Collections.Generic.List<GenericDataTable>
    {
        public GenericDataTable this[string value] => this.FirstOrDefault(item => item.TableName ==value );
    }
}
