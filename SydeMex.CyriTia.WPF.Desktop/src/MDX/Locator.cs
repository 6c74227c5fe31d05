/*
 * Holds a text location (line, column, start position, length) plus a tag object. A Locator can be
 * made empty, copied from another Locator, or derived from an SSLexLexeme. Adjust offsets one
 * location by another: lines and positions are added, and columns are added only on the first
 * line.
 */
using SSVParseLib;


namespace MDX
{
    public class Locator
    {
        /// <summary>
        /// Backing fields for the properties below; all start at 0, and the tag starts as null.
        /// </summary>
        int m_Column;
        int m_Length;
        int m_Line;
        int m_Position;
        object m_Tag;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Locator()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Locator(Locator l)
        {
            Line = l.Line;
            Column = l.Column;
            Position = l.Position;
            Length = l.Length;
            // Tag is assigned by reference, so the copy and the source share the same tag object.
            Tag = l.Tag;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Locator(SSLexLexeme lexeme)
        {
            Line = lexeme.line() + 1;
            Column = lexeme.offset() + 1;
            // Example: index 10 and length 3 give Position 6; index 2 and length 3 give -2, which
            // the check below clamps to 0.
            Position = lexeme.index() - lexeme.length() - 1;
            if (Position < 0)
            {
                Position = 0;
            }
            // Tag is not set here and stays null.
            Length = lexeme.length();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Adjust(Locator l)
        {
            // When l.Position is 0, this locator is left unchanged, including its line and column.
            if (l.Position != 0)
            {
                if (Line <= 1)
                {
                    Column += l.Column;
                }
                Line += l.Line - 1;
                Position += l.Position;
            }
        }

        public int Column
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Column;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Column = value;
            }
        }

        public int Length
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Length;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Length = value;
            }
        }

        public int Line
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Line;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Line = value;
            }
        }

        public int Position
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Position;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Position = value;
            }
        }

        public object Tag
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Tag;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Tag = value;
            }
        }
    }
}
