namespace Telerik.QSF.WP
{
    /// <summary>Example descriptions (".txt"): plain text in which HTML-like tags and entities are set off.</summary>
    class HTMLSyntaxParser : SyntaxParser
    {
        public HTMLSyntaxParser()
        {
            this.AddStructure(@"<!--[\s\S]*?-->", "Comment", "#008000");
            this.AddStructure(@"</?\w+[^>]*>", "Tag", "#A31515");
            this.AddStructure(@"&#?\w+;", "Entity", "#FF0000");
        }

        public override string Extension
        {
            get { return ".txt"; }
        }
    }
}
