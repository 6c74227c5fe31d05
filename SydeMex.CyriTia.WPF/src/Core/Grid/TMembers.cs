using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A list of grid members.</summary>
    public class TMembers : List<TMember>
    {
        public TMembers() { }
    }
}
