/*
 * A token that renders as a line break rather than a text run.
 */
using System.Windows.Controls;
using System.Windows.Documents;

namespace Telerik.QSF.WP
{
    class LineBreakToken : Token
    {
        public LineBreakToken() { }
        public override Inline GetInline()
        {
            return new LineBreak();
        }
    }
}
