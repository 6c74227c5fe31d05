/*
 * Turns source code into tokens by choosing a syntax parser from the file extension and passing it
 * the whole code. The picker, with its parsers, is created once per Tokenizer.
 */
using System;
using System.Collections.Generic;

namespace Telerik.QSF.WP
{
    class Tokenizer
    {
        #region Enums
        public enum ParserType
        {
            CSharp,
            XAML,
        }
        #endregion

        #region Fields
        SyntaxPicker picker = new SyntaxPicker();
        #endregion

        #region Methods
        public List<Token> TokenizeCode(string code, string extension)
        {
            SyntaxParser parser = picker.FindParserByExtension(extension);
            // The extension must equal a parser's Extension exactly. For any other extension, an
            // ArgumentException naming "extension" is thrown before any parsing starts.
            if (parser == null) { throw new ArgumentException("No Syntax Parser found that can parse this file!", "extension"); }

            return parser.Tokenize(code);
        }
        #endregion
    }
}
