using System;
using System.Data;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Arguments of the grid's Drillthrough event: the fact rows found; set Handled when shown.</summary>
    public class TDrillthroughEventArgs : EventArgs
    {
        internal TDrillthroughEventArgs(DataSet AData)
        {
            Data = AData;
        }

        public DataSet Data { get; private set; }
        public bool Handled { get; set; }
    }
}
