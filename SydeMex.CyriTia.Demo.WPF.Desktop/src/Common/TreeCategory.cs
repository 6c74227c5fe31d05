using System.Collections.Generic;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
    /// <summary>
    /// A tree node that groups examples; the tree shows Children below it in the order they were added.
    /// </summary>
    internal abstract class TreeCategory : TreeNode
    {
        private readonly List<TreeNode> children = new List<TreeNode>();

        public IList<TreeNode> Children
        {
            get { return children; }
        }

        /// <summary>
        /// Returns this category, so that calls can be chained.
        /// </summary>
        public TreeCategory Add(TreeNode node)
        {
            children.Add(node);
            return this;
        }
    }
}
