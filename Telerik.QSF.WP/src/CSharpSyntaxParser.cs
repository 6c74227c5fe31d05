/*
 * Defines the C# colouring rules: line and block comments in green, verbatim, regular and
 * character literals in dark red, preprocessor directives in grey and reserved words in blue.
 */
namespace Telerik.QSF.WP
{
    /// <summary>C# code-behind files: comments, strings, preprocessor lines and keywords.</summary>
    class CSharpSyntaxParser : SyntaxParser
    {
        public CSharpSyntaxParser()
        {
            // Comments are registered first, so a keyword or quote inside a comment stays
            // comment-coloured.
            this.AddStructure(@"//.*?$|/\*[\s\S]*?\*/", "Comment", "#008000");
            this.AddStructure(@"@""(?:""""|[^""])*""|""(?:\\.|[^""\\\n])*""|'(?:\\.|[^'\\\n])'", "String", "#A31515");
            // The ^ anchor matches at each line start through the base parser's Multiline option.
            this.AddStructure(@"^\s*#\w+", "Preprocessor", "#808080");
            this.AddStructure(@"\b(?:abstract|as|base|bool|break|byte|case|catch|char|checked|class|const|continue|decimal|default|delegate|do|double|else|enum|event|explicit|extern|false|finally|fixed|float|for|foreach|get|goto|if|implicit|in|int|interface|internal|is|lock|long|namespace|new|null|object|operator|out|override|params|partial|private|protected|public|readonly|ref|return|sbyte|sealed|set|short|sizeof|stackalloc|static|string|struct|switch|this|throw|true|try|typeof|uint|ulong|unchecked|unsafe|ushort|using|value|var|virtual|void|volatile|while|yield)\b", "Keyword", "#0000FF");
        }

        public override string Extension
        {
            get { return ".cs"; }
        }
    }
}
