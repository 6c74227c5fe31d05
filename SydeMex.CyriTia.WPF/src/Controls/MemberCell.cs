/*
 * Turns a double click on a member header into at most one drill action of its IMemberCell, and
 * makes the control look up its style by its own type.
 */
using System.Windows;
using System.Windows.Input;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A member header: a double click drills it down (a level, then the next hierarchy) or, when it is drilled, collapses it.</summary>
    public class MemberCell : SelectableCell
    {
        static MemberCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MemberCell), new FrameworkPropertyMetadata(typeof(MemberCell)));
        }

        internal MemberCell(TOLAPGridGeneric grid, ICell cell)
            : base(grid, cell)
        {
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var mc = OLAPCell as IMemberCell;
            if (Cursor != null || mc == null) return;
            var p = mc.PossibleDrillActions;
            // The actions are flags, and the first possible one in the order next level, next
            // hierarchy, collapse is taken, so a member that can still be drilled down is never
            // collapsed here.
            if ((p & TPossibleDrillActions.esNextLevel) != 0) mc.DrillAction(TPossibleDrillActions.esNextLevel);
            else if ((p & TPossibleDrillActions.esNextHierarchy) != 0) mc.DrillAction(TPossibleDrillActions.esNextHierarchy);
            else if ((p & TPossibleDrillActions.esCollapsed) != 0) mc.DrillAction(TPossibleDrillActions.esCollapsed);
        }
    }
}
