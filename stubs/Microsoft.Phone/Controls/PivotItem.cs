// Stand-in for the Windows Phone platform (Microsoft.Phone): a pivot page is a WPF TabItem.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public partial class PivotItem : TabItem
    {
    }
}
