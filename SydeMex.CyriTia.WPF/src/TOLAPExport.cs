/*
 * Exposes the base export component with a public Grid property that the designer can show,
 * together with toolbox and property-grid attributes. Both constructors pass straight to the base
 * class, and Grid reads and writes the base GridInner value directly.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;
using DataRow = System.Data.DataRow;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace SydeMex.CyriTia.WPF
{
    [ToolboxBitmap(typeof(TOLAPExport), "RadarExportImage.bmp")]
    [Bindable(true), DefaultProperty("Options"),
    Description("The component for exporting an OLAP slice provided by the TOLAPGrid and TOLAPChart controls.")]
    public class TOLAPExport : TOLAPExportBase
    {
        public TOLAPExport()
        {
        }

        public TOLAPExport(TOLAPGridGeneric AGrid)
            : base(AGrid)
        {

        }

        [DefaultValue(null), Browsable(true)]
        public TOLAPGridGeneric Grid
        {
            // Forwards the get and the set to GridInner without checks, so a null value is passed
            // through as it is.
            get { return GridInner; }
            set
            {
                GridInner = value;
            }
        }

    }
}
