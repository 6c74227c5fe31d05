/*
 * Pairs a regular expression with a description and the brush used to colour text segments of that
 * kind. A colour given as a string goes through ColorConverter, so it ends up opaque, or black if
 * the text does not parse.
 */
using System.Windows.Media;

namespace Telerik.QSF.WP
{
    class LanguageSyntaxStructure
    {
        private string regexString = null;
        private Brush segmentColor = null;
        private string description;
        public LanguageSyntaxStructure(string regEx, string description, string color)
            : this(regEx, description, ColorConverter.ConvertFromString(color))
        { }
        public LanguageSyntaxStructure(string regularExpression, string description, System.Windows.Media.Color color)
        {
            regexString = regularExpression;
            // One brush is made per structure, and every read of Color returns that same instance.
            segmentColor = new SolidColorBrush(color);
            this.description = description;
        }
        public string RegexString
        {
            get { return regexString; }
        }
        public string Description
        {
            get
            {
                return description;
            }
        }

        public Brush Color
        {
            get { return segmentColor; }
        }
    }
}
