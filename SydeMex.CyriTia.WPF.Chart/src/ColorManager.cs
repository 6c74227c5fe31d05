/*
 * Keeps one colour per name in the grid's state colors dictionary. New names get palette colours
 * in the order they are first requested, and ChangeColor lets callers override a name's colour.
 * Null or empty names all share the key __EMPTYNAME_MANAGER.
 */
using System;
using System.Linq;
using System.Windows.Media;
using SydeMex.CyriTia.WPF.Common;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Chart
{
    internal class ColorManager
    {
        internal const String __EMPTYNAME_MANAGER = "__EMPTYNAME_MANAGER";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color GetColor(String s, InternalGridChart iGrid)
        {
            if (String.IsNullOrEmpty(s)) s = __EMPTYNAME_MANAGER;
            ColorWrapper cw;
            if (iGrid.States.colors.TryGetValue(s, out cw))
            {
                return cw.Color;
            }
            // A new name takes the palette entry at the current entry count, so the first name
            // gets entry 0, the second entry 1, and so on, wrapping around in the pool.
            Color c = TPalettePool.GetColor(iGrid.States.colors.Count);
            iGrid.States.colors.Add(s, new ColorWrapper(c));
            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeColor(String s, Color c, InternalGridChart grid)
        {
            if (String.IsNullOrEmpty(s)) s = __EMPTYNAME_MANAGER;
            ColorWrapper cw;
            if (grid.States.colors.TryGetValue(s, out cw))
            {
                cw.Color = c;
                return;
            }
            grid.States.colors.Add(s, new ColorWrapper(c));
        }
    }
}
