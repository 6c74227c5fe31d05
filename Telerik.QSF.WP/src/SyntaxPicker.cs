using System.Collections.Generic;

namespace Telerik.QSF.WP
{
    /// <summary>
    /// This class is used to find the correct syntaxparser when given an extension.
    /// </summary>
    class SyntaxPicker
    {
        List<SyntaxParser> parsers = new List<SyntaxParser>();

        internal SyntaxPicker()
        {
            // Registration order decides which parser wins if two share an extension.
            parsers.Add(new CSharpSyntaxParser());
            parsers.Add(new XamlSyntaxParser());
            parsers.Add(new HTMLSyntaxParser());
        }

        /// <summary>
        /// Extensions must match exactly, including case. Returns the first registered parser that
        /// matches, or null when none does.
        /// </summary>
        internal SyntaxParser FindParserByExtension(string extension)
        {
            foreach (var syntaxParser in parsers)
            {
                if (syntaxParser.Extension == extension) 
                {
                    return syntaxParser;
                }
            }
            return null;
        }
    }
}
