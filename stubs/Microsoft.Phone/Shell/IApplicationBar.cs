// Stand-in for the Windows Phone platform (Microsoft.Phone.Shell): the application bar of a page.
using System.Collections;
using System.Windows.Media;

namespace Microsoft.Phone.Shell
{
    public partial interface IApplicationBar
    {
        IList Buttons { get; }

        IList MenuItems { get; }

        Color BackgroundColor { get; set; }
    }
}
