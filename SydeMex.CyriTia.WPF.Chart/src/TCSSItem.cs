/*
 * Base control for chart items. It takes its template's ciGrid part and exposes it through
 * ISelfChanger.FE for export. UIElementForExport is virtual, so subclasses can return another
 * element.
 */
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF.Chart
{
    public class TCSSItem : Control, ISelfChanger
    {
        internal Grid iGrid { get; set; }

        internal virtual UIElement UIElementForExport()
        {
            return iGrid;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            iGrid = GetTemplateChild("ciGrid") as Grid;
        }

        UIElement ISelfChanger.FE
        {
            get { return  UIElementForExport(); }
        }
    }
}
