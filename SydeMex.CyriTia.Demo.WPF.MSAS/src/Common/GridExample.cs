/*
 * Base for grid examples: it supplies an OLAPGridControl as the example's control, and Grid gives
 * subclasses that control's grid cast to TOLAPGrid.
 */
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Chart;
using SydeMex.CyriTia.WPF.Grid;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    abstract class GridExample : Example
    {
        public GridExample(IView view)
            : base(view)
        {
        }

        protected override IOLAPControl MakeOLAPControl()
        {
            return new OLAPGridControl();
        }

        protected TOLAPGrid Grid
        {
            get
            {
                return (TOLAPGrid)this.anOLAPControl.GridGeneric;
            }
        }
    }
}
