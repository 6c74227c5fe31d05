using System.Collections.Generic;
using System.Windows;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>An element that tells the status line what it does while under the mouse (with the other elements there).</summary>
    public interface IStatusable
    {
        string ApplyStatus(IEnumerable<UIElement> elements);
    }
}
