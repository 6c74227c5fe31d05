// Stand-in for the SSVParseLib parser runtime: the parser stack entry that 009's MDXStackElem derives from.
namespace SSVParseLib
{
    public class SSYaccStackElement
    {
    }
}
