/*
 * Declares a three-valued sort direction and a contract for testing one object.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.QSF.WP
{
    public enum SortOrder
    {
        None = 0,
        Ascending = 1,
        Descending = 2
    }

    public interface IFilter
    {
        bool Filter(object instance);
    }
}
