/*
 * A Panel that enables ResizeRedraw, so any resize invalidates and repaints the whole control
 * instead of only the newly exposed area.
 */
namespace SydeMex.WinForms.Desktop
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class TDragPanel : Panel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TDragPanel()
        {
            base.SetStyle(ControlStyles.ResizeRedraw, true);
        }
    }
}
