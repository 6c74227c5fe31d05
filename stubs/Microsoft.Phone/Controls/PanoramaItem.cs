// Stand-in for the Windows Phone platform (Microsoft.Phone): a panorama section with its header.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public partial class PanoramaItem : HeaderedContentControl
    {
    }
}
