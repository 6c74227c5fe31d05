/*
 * Turns source text into a flat list of brush-coloured tokens and line-break tokens. Subclasses
 * register patterns with AddStructure, and all patterns are joined into one cached regex. Its
 * alternation order sets priority: where several patterns match at one position, the earliest
 * registered wins. Tokenize walks the matches left to right and colours each one by the structure
 * whose group matched.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace Telerik.QSF.WP
{
    /// <summary>
    /// Splits source text into coloured tokens: every match of a language structure becomes a token in that structure's
    /// brush, the text between matches a plain token, and each line end a line break token.
    /// </summary>
    abstract class SyntaxParser
    {
        private static readonly Brush PlainBrush = new SolidColorBrush(Colors.Black);
        private readonly List<LanguageSyntaxStructure> structures = new List<LanguageSyntaxStructure>();
        private Regex regex;

        public abstract string Extension { get; }

        protected void AddStructure(string pattern, string description, string color)
        {
            this.structures.Add(new LanguageSyntaxStructure(pattern, description, color));
            // Drops the cached regex so that the next Tokenize rebuilds it with this structure
            // included.
            this.regex = null;
        }

        public List<Token> Tokenize(string code)
        {
            List<Token> tokens = new List<Token>();
            if (string.IsNullOrEmpty(code))
            {
                return tokens;
            }

            // Normalising every line end to \n lets AddText emit exactly one line break per line.
            code = code.Replace("\r\n", "\n").Replace('\r', '\n');
            int position = 0;
            foreach (Match match in this.GetRegex().Matches(code))
            {
                // An empty match carries no text, and skipping it leaves position unchanged.
                if (match.Length == 0)
                {
                    continue;
                }

                AddText(tokens, code.Substring(position, match.Index - position), PlainBrush);
                AddText(tokens, match.Value, this.FindStructure(match).Color);
                position = match.Index + match.Length;
            }

            AddText(tokens, code.Substring(position), PlainBrush);
            return tokens;
        }

        private Regex GetRegex()
        {
            if (this.regex == null)
            {
                List<string> groups = new List<string>();
                for (int i = 0; i < this.structures.Count; i++)
                {
                    // The named groups s0, s1 and so on let FindStructure map a match back to the
                    // structure at that index.
                    groups.Add("(?<s" + i + ">" + this.structures[i].RegexString + ")");
                }

                this.regex = new Regex(string.Join("|", groups), RegexOptions.Multiline);
            }

            return this.regex;
        }

        private LanguageSyntaxStructure FindStructure(Match match)
        {
            for (int i = 0; i < this.structures.Count; i++)
            {
                if (match.Groups["s" + i].Success)
                {
                    return this.structures[i];
                }
            }

            return null;
        }

        private static void AddText(List<Token> tokens, string text, Brush brush)
        {
            // Split turns "a\n\nb" into "a", "", "b", which gives token a, two breaks, then token
            // b. A multi-line match becomes one token per line, all in its brush.
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    tokens.Add(new LineBreakToken());
                }

                if (lines[i].Length > 0)
                {
                    tokens.Add(new Token(lines[i], brush));
                }
            }
        }
    }
}
