/*
 * Each test parses an MDX expression with MDXParser, copies the parse tree into Windows Forms
 * TreeNodes with FillTree and compares a compact text form of that tree. The error tests catch
 * MDXParserException instead and inspect its Messages. ParseExpression runs before FillTree or
 * GetNode.
 */
using System.Linq;
using System.Windows.Forms;
using MDX;
using Xunit;

namespace Tests.Mdx
{
    public class MdxParserTests
    {
        // The tree Evaluator2 receives, written as text(child,child).
        static string Tree(string expression)
        {
            var parser = new MDXParser(expression);
            parser.ParseExpression();
            var root = new TreeNode();
            parser.FillTree(root);
            // The parser is expected to add exactly one top node under the empty root, and Show
            // renders that node rather than the root.
            Assert.Single(root.Nodes.Cast<TreeNode>());
            return Show(root.Nodes[0]);
        }

        static string Show(TreeNode t)
        {
            // A leaf prints its Text, and any other node prints its Text followed by its children
            // in parentheses, so "a - b" becomes "-(a,b)".
            return t.Nodes.Count == 0 ? t.Text : t.Text + "(" + string.Join(",", t.Nodes.Cast<TreeNode>().Select(Show)) + ")";
        }

        [Fact]
        public void RatioOfMeasuresGivesOperatorTree()
        {
            Assert.Equal("/(-([Measures].[Sales],[Measures].[Cost]),[Measures].[Sales])",
                Tree("([Measures].[Sales] - [Measures].[Cost]) / [Measures].[Sales]"));
        }

        [Fact]
        public void OperatorsBindByPrecedenceAndUnaryMinusHasOneOperand()
        {
            // The expected tree shows that * binds before binary - and + before >=, and that a
            // unary minus is a "-" node with a single child.
            Assert.Equal(">=(-(-(a),*(b,2.5)),+(c,1))", Tree("-a - b * 2.5 >= c + 1"));
        }

        [Fact]
        public void FunctionsMethodsPropertiesTuplesAndSetsBecomeNodes()
        {
            Assert.Equal("iif(>((tuple)(lag(currentmember([Time]),1),[Measures].[Sales]),0),sum({...}([Time].&[2005].[Q1],parent(x)),Cost),Empty)",
                Tree("IIF(([Time].CurrentMember.Lag(1), [Measures].[Sales]) > 0, Sum({[Time].&[2005].[Q1], x.Parent}, Cost), \"Empty\")"));
        }

        [Fact]
        public void MalformedExpressionIsReportedWithPlace()
        {
            var parser = new MDXParser("([Measures].[Sales] - ) / 2");
            var e = Assert.Throws<MDXParserException>(() => parser.ParseExpression());
            // Columns count from 1: the ')' is the 23rd character of the input.
            Assert.Equal("Line 1, column 23: Unexpected ')'", e.Messages.Single().Text);
            // After a failed parse no node is available.
            Assert.Null(parser.GetNode());
        }

        [Fact]
        public void LexicalErrorsAreAllReported()
        {
            // Three messages are expected, one each for the stray '#' and '?' and the unclosed
            // '[Sales', so scanning goes on past the first bad character.
            var e = Assert.Throws<MDXParserException>(() => new MDXParser("1 # 2 ? [Sales").ParseExpression());
            Assert.Equal(3, e.Messages.Count);
        }
    }
}
