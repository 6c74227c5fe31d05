using System.Windows.Media.Imaging;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// An entry of the example tree: a category or an example, shown by its DisplayName.
    /// </summary>
    internal abstract class TreeNode
    {
        public abstract string DisplayName { get; }

        /// <summary>
        /// Nodes without an icon of their own show none.
        /// </summary>
        public virtual BitmapImage Icon
        {
            get { return null; }
        }
    }
}
