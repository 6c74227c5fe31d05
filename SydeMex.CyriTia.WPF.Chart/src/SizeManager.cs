/*
 * Looks up stored sizes per name in the grid's state, with null or empty names sharing one key.
 */
using System;
using SydeMex.CyriTia.WPF.Common;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class SizeManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetSize(String s, double def, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = "__EMPTYNAME_MANAGER";
            SizeWrapper sw;
            if (iGrid.States.sizes.TryGetValue(s, out sw))
            {
                return sw.Size;
            }
            // Only a positive default is stored; a zero or negative def is returned without being
            // cached.
            if (def > 0)
            {
                iGrid.States.sizes.Add(s, new SizeWrapper(def));
            }
            return def;
        }
    }
}
