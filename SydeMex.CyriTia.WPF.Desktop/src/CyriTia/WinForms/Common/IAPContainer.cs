/*
 * Defines the contract for a drawable panel element that nests other elements of the same kind. It
 * combines a description, integer placement, minimum and maximum size, and grid ownership with
 * painting, invalidation and layout bracketing. Mouse input arrives through explicit AP-prefixed
 * methods that a host calls with its own event arguments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface IAPContainer : SydeMex.CyriTia.WPF.IDescriptionable, IPTPlacementGetSet, IMinSizeable, IOLAPGridParent
    {
        /// <summary>
        /// Children have the same interface type, so containers can form a tree of any depth.
        /// </summary>
        IEnumerable<IAPContainer> Items { get; }

        Size RecomendedSize { get; set; }

        ISettings Settings { get; }

        Image Image { get; set; }

        TDrawDataAdvanced DrawData { get; }

        bool Visible { get; set; }

        void Refresh();

        void Invalidate();

        void Invalidate(Rectangle Bounds);

        void APMouseMove(MouseEventArgs e);

        void APMouseDown(MouseEventArgs e);

        void APMouseUp(MouseEventArgs e);

        void APMouseLeave(EventArgs e);

        void APMouseWheel(MouseEventArgs e);

        void Draw(PaintEventArgs e);

        event EventHandler Resize;

        event PaintEventHandler Paint;

        void BeginLayout();

        void EndLayout();

        void ClearEvents();
    }
}
