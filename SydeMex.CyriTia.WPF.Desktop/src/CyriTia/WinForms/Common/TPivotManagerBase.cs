/*
 * Keeps the current and the previous focused container in a two-slot array, and leaves derived
 * managers to decide drag-target and under-mouse status. They also draw data in back, main and
 * last passes, each with or without selection settings.
 */
using System.Drawing;

namespace SydeMex.CyriTia.WinForms.Common {
  internal abstract class TPivotManagerBase {
    readonly object[] _FocusedContainer = new object[2];
    public object FocusedContainer { get => _FocusedContainer[0]; set {
        // Slots shift only on a reference change. Assigning A, then B, then B again leaves B
        // current and A previous.
        if (!ReferenceEquals(_FocusedContainer[0], value)) {
          _FocusedContainer[1] = _FocusedContainer[0];
          _FocusedContainer[0] = value;
        }
      } }

    internal abstract bool OverDrawTargetDrag(object sender);
    internal abstract bool OverDrawUnderMouse(object sender);
    internal abstract void OverDrawData(Graphics g, object sender, IDrawData ADrawData);
    internal abstract void OverDrawData(Graphics g, object sender, IDrawData ADrawData, TSettingsSelect p);
    internal abstract void OverDrawDataBack(Graphics g, object sender, IDrawData ADrawData);
    internal abstract void OverDrawDataBack(Graphics g, object sender, IDrawData ADrawData, TSettingsSelect p);
    internal abstract void OverDrawDataLast(Graphics g, object sender, IDrawData ADrawData, TSettingsSelect p);
    internal abstract void OverDrawDataLast(Graphics g, object sender, IDrawData ADrawData);
  }
}
