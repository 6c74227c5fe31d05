/*
 * Drag-and-drop contracts: a drag container resolves a point to a drag item, and both report the
 * container they came from and its panel type.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface IAPDrag
    {
        IAPContainer Sender { get; }

        TPivotPanelType PanelType { get; }
    }

    internal interface IAPDragContainer : IAPDrag
    {
        IAPDragItem GetData(Point ALocation);
    }

    internal interface IAPDragItem : IAPDrag
    {
        bool DragAvaliable { get; }

        object Data { get; }

        DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects);
    }
}
