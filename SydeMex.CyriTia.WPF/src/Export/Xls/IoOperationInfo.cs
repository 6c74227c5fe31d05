using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// What a read of spreadsheet records noticed on the way, such as a record cut short.
    /// </summary>
    internal class IoOperationInfo
    {
        public readonly List<string> Warnings = new List<string>();
    }
}
