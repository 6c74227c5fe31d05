using System.Collections.Generic;

namespace MDX
{
    /// <summary>
    /// A node of the parsed expression: an operator or lower-case function name with its operands,
    /// or a leaf holding a name, number or string.
    /// </summary>
    public class MDXNode
    {
        public MDXNode(string text, params MDXNode[] nodes)
        {
            Text = text;
            Nodes = new List<MDXNode>(nodes);
        }

        public string Text { get; private set; }

        public List<MDXNode> Nodes { get; private set; }
    }
}
