/*
 * Defines the XAML colouring rules: comments, quoted attribute values, element names and attribute
 * names. Values are registered before names, so text inside quotes is never taken for a name.
 */
namespace Telerik.QSF.WP
{
    /// <summary>XAML files: comments, element names, attribute names and attribute values.</summary>
    class XamlSyntaxParser : SyntaxParser
    {
        public XamlSyntaxParser()
        {
            this.AddStructure(@"<!--[\s\S]*?-->", "Comment", "#008000");
            this.AddStructure(@"""[^""]*""", "AttributeValue", "#0000FF");
            this.AddStructure(@"(?<=</?)[\w:.]+", "Element", "#A31515");
            this.AddStructure(@"[\w:.]+(?=\s*=)", "Attribute", "#FF0000");
        }

        public override string Extension
        {
            get { return ".xaml"; }
        }
    }
}
