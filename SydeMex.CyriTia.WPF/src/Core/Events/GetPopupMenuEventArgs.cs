using System;
using System.Windows.Controls;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Arguments of the GetPopupMenu event: the menu about to show for the cell at Column, Row.</summary>
    public class GetPopupMenuEventArgs : EventArgs
    {
        public GetPopupMenuEventArgs(ContextMenu AMenu, int ARow, int AColumn, object AValue)
        {
            Menu = AMenu;
            Row = ARow;
            Column = AColumn;
            Value = AValue;
        }

        public ContextMenu Menu { get; private set; }
        public int Row { get; private set; }
        public int Column { get; private set; }
        public object Value { get; private set; }
    }
}
