/*
 * Empty internal class with only a parameterless constructor; it holds no state and does no work.
 */
using System.Drawing.Drawing2D;
using System.Windows;
using System.Xml.Serialization;
using SydeMex.Common;
using SydeMex.CyriTia.WPF.Common;
using Controls = System.Windows.Controls;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF.Export
{
    internal class TSkinFactoryBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TSkinFactoryBase()
        {
        }
    }
}
