using System.Windows;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A dragged hierarchy or measure: the item, the area it comes from and its look while dragged.</summary>
    public interface IDraggableObject
    {
        IDescriptionable Item { get; }
        TLayoutArea Area { get; }
        UIElement CloneForDrag();
    }
}
