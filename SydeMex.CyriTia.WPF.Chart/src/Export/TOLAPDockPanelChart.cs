/*
 * Declares an empty internal chart type with only a parameterless constructor.
 */
using System.Windows;

namespace SydeMex.CyriTia.WPF.Chart.Export
{
    internal class TOLAPDockPanelChart 
    {
        public TOLAPDockPanelChart()
        {
        }
    }
}
