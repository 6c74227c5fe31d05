using System;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Arguments of the grid's OnWriteback event: the handler may change the value and the method, or cancel.</summary>
    public class WritebackArgs : EventArgs
    {
        public WritebackArgs(IDataCell ACell, object ANewValue)
        {
            Cell = ACell;
            NewValue = ANewValue;
            AllowWriteback = true;
            WritebackMethod = TWritebackMethod.wmEqualAllocation;
        }

        public IDataCell Cell { get; private set; }
        public object NewValue { get; set; }
        public bool AllowWriteback { get; set; }
        public TWritebackMethod WritebackMethod { get; set; }
    }
}
