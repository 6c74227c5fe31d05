using System.Windows;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>An area that takes dragged hierarchies or measures: where it would put them, and the drop.</summary>
    public interface IDragDropReceiver
    {
        /// <summary>The place (in the grid's coordinates) to highlight for the object; Rect.Empty when it is not taken.</summary>
        Rect AllowDrop(IDraggableObject draggedControl);
        void Drop(IDraggableObject draggedControl);
    }
}
