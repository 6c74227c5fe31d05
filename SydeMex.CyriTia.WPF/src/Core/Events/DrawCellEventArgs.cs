using System.Windows;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Arguments of the DrawCell event: the cell about to be drawn, for handlers to restyle.</summary>
    public class DrawCellEventArgs : RoutedEventArgs
    {
        public DrawCellEventArgs(Cell ACell) : base(Cell.DrawCellEvent, ACell)
        {
            Cell = ACell;
        }

        public Cell Cell { get; private set; }
    }
}
