/*
 * Lets a parser stack element hold one MDXNode, stored and read back unchanged through GetNode and
 * SetNode.
 */
using SSVParseLib;
namespace MDX {
	class MDXStackElem : SSYaccStackElement {
		private MDXNode m_Node;
		public MDXNode GetNode() {
			return m_Node;
		}
		public void SetNode(MDXNode Node) {
			m_Node = Node;
		}
	}
}
