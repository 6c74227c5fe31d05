/*
 * Holds a fixed pool of 50 opaque colours, filled once by the static constructor, and maps a
 * non-negative index onto it by wrapping. ColorManager passes the number of colours already handed
 * out in a grid as the index. Successive names therefore walk through the list in order and start
 * again from the first entry after the fiftieth.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Chart
{
    public static class TPalettePool
    {
        /// <summary>
        /// Shared by every grid in the process. It is filled only in the static constructor and not
        /// changed afterwards, so the order of the Add calls below fixes which colour each index
        /// gets.
        /// </summary>
        private static List<Color> list;
        [MethodImpl(MethodImplOptions.NoInlining)]
        static TPalettePool()
        {
            // Each entry has alpha 255, so every assigned colour is fully opaque. Reordering,
            // adding or removing lines shifts the colour that every later index receives and
            // changes the wrap length used by GetColor.
            list = new List<Color>();

            list.Add(System.Windows.Media.Color.FromArgb(255, 60, 255, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 198, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 132, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 66, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 49, 0, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 153, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 144, 255, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 228, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 0, 138));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 0, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 239, 87));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 170, 23));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 210, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 138, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 0, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 0, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 255, 198));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 78, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 150, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 162, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 76, 203, 154));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 255, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 128, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 0, 50));
            list.Add(System.Windows.Media.Color.FromArgb(255, 203, 4, 64));
            list.Add(System.Windows.Media.Color.FromArgb(255, 38, 175, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 70, 70, 195));
            list.Add(System.Windows.Media.Color.FromArgb(255, 153, 51, 102));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 255, 50));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 255, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 102, 0, 102));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 255, 100));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 128, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 100, 0, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 0, 128));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 50, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 255, 150));
            list.Add(System.Windows.Media.Color.FromArgb(255, 150, 255, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 128, 0, 128));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 50, 50));
            list.Add(System.Windows.Media.Color.FromArgb(255, 130, 255, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 50, 50, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 204, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 50, 230, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 0, 255, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 240, 240, 40));
            list.Add(System.Windows.Media.Color.FromArgb(255, 50, 180, 255));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 132, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 255, 192, 0));
            list.Add(System.Windows.Media.Color.FromArgb(255, 230, 60, 40));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetColor(int indexbusy)
        {
            // Wrapping keeps a non-negative index in range: with 50 entries, index 53 becomes 3
            // and index 50 becomes 0. The index is expected to be non-negative, as the entry count
            // ColorManager passes is; C# % keeps the sign of its left operand.
            indexbusy %= list.Count;
            return list[indexbusy];
        }
    }
}
