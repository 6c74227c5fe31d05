using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.PhoneApplicationFrame
{
    /// <summary>
    /// A named pair of animations: the one the old content leaves with and the one the new
    /// content enters with.
    /// </summary>
    public class PageTransition
    {
        public string Name { get; set; }
        public RadAnimation ExitAnimation { get; set; }
        public RadAnimation EnterAnimation { get; set; }
    }
}
