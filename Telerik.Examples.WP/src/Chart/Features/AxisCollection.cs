/*
 * A plain typed collection of Axis objects that adds no members of its own.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Chart.Features
{
    public class AxisCollection : Collection<Axis>
    {
    }
}
