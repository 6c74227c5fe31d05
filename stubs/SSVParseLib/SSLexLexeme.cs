// Stand-in for the SSVParseLib parser runtime: a lexeme's place in the source text, as 009's Locator reads it.
namespace SSVParseLib
{
    public class SSLexLexeme
    {
        readonly int m_Line, m_Offset, m_Index, m_Length;

        public SSLexLexeme(int line, int offset, int index, int length)
        {
            m_Line = line;
            m_Offset = offset;
            m_Index = index;
            m_Length = length;
        }

        public int line() { return m_Line; }
        public int offset() { return m_Offset; }
        public int index() { return m_Index; }
        public int length() { return m_Length; }
    }
}
