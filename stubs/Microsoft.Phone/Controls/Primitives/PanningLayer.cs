// Stand-in for the Windows Phone platform (Microsoft.Phone): the panorama template's layers
// (background and title); they hold their content, the panning itself is not rebuilt.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls.Primitives
{
    public partial class PanningLayer : ContentControl
    {
    }

    public partial class PanningTitleLayer : PanningLayer
    {
    }
}
