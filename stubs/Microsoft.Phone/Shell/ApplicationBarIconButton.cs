// Stand-in for the Windows Phone platform (Microsoft.Phone.Shell): a button of the application
// bar; it keeps its icon URI and is shown by its text. XAML declares it without arguments.
using System;

namespace Microsoft.Phone.Shell
{
    public partial class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton()
        {
        }

        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }
}
