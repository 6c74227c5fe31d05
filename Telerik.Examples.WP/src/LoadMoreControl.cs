using System.Windows.Controls;

namespace Telerik.Examples.WP
{
    /// <summary>
    /// The "load more" footer of a list that loads its data on demand. Its template has the
    /// visual states Normal and Busy (while the next page loads).
    /// </summary>
    public class LoadMoreControl : ContentControl
    {
    }
}
