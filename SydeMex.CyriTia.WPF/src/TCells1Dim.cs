/*
 * Declares a plain list of TCell objects with no added members.
 */
using System.Windows;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    internal class TCells1Dim : List<TCell>
    {
    }
}
