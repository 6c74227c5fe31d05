// Stand-in for the Windows Phone platform: the query string of the URI a page was opened with.
using System.Collections.Generic;

namespace System.Windows.Navigation
{
    public sealed partial class NavigationContext
    {
        public NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }
}
