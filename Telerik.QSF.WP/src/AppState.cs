/*
 * Lists four application lifecycle states: launched, activated, deactivating and closing.
 */
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Telerik.QSF.WP
{
    public enum AppState
    {
        Launched,
        Activated,
        Deactivating,
        Closing
    }
}
