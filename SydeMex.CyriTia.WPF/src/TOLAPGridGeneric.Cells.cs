/*
 * Routes mouse input on a grid cell into the selection process held by the grid's iGrid. A left
 * press or a drag with the button down starts a selection, and a further drag in Select mode
 * extends it with this cell. Releasing the button or losing mouse capture ends the running
 * selection and releases capture. The iGrid owns the selection state that these handlers share.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace SydeMex.CyriTia.WPF{
public abstract class SelectableCell: Cell{
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal SelectableCell(TOLAPGridGeneric grid, ICell cell)
: base(grid, cell){

}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e){
// Releasing the button ends only a selection that is running; capture is released after the grid
// has finished it.
if(Grid.iGrid.IsSelectionStarted){
Grid.iGrid.EndSelectionProcess(e);
ReleaseMouseCapture();
}
base.OnMouseLeftButtonUp(e);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e){
// Drag handling runs only when no cursor is set on this cell.
if(Cursor == null){
// A drag starts a selection only when none is running, the grid mode is not None and capture
// succeeds; the mode is checked first, so no capture is taken in None mode.
if(e.LeftButton == System.Windows.Input.MouseButtonState.Pressed
				&& !Grid.iGrid.IsSelectionStarted 
				&& Grid.iGrid.Mode != TInternalGridMode.None
				&& CaptureMouse()
				){
Grid.iGrid.StartSelectionProcess(this);
}
// A move that has just started a selection in the block above can continue it in the same event
// when the mode is Select.
if(e.LeftButton == System.Windows.Input.MouseButtonState.Pressed
				&& Grid.iGrid.IsSelectionStarted
				&& Grid.iGrid.Mode == TInternalGridMode.Select){
Grid.iGrid.ContinueSelectionProcess(e, this);
}
}
base.OnMouseMove(e);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnLostMouseCapture(System.Windows.Input.MouseEventArgs e){
// Losing capture also ends a running selection, so it does not stay open after the drag is
// interrupted.
if(Grid.iGrid.IsSelectionStarted){
Grid.iGrid.EndSelectionProcess(e);
ReleaseMouseCapture();
}
base.OnLostMouseCapture(e);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e){
// A press starts the selection here without taking mouse capture.
if(e.ChangedButton == System.Windows.Input.MouseButton.Left
				&& e.ButtonState == MouseButtonState.Pressed){
Grid.iGrid.StartSelectionProcess(this);
}else{
Grid.iGrid.CancelSelection();
}
base.OnMouseLeftButtonDown(e);
}
}
}
