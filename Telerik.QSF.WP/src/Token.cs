/*
 * A piece of source text with its brush and bold or italic flags, which GetInline turns into a Run
 * for a rich text display. Subclasses such as LineBreakToken override GetInline to produce other
 * inlines. The plain constructor leaves Value and Color null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Telerik.QSF.WP
{
    class Token
    {
        #region Properties
        private string value;
        private Brush color;
        private bool isBold;
        private bool isItalic;

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public Brush Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        public bool IsBold
        {
            get { return this.isBold; }
            set { this.isBold = value; }
        }

        public bool IsItalic
        {
            get { return this.isItalic; }
            set { this.isItalic = value; }
        }
        #endregion

        #region Methods
        public Token() { }
        /// <summary>
        /// Shorthand for a token that is neither bold nor italic.
        /// </summary>
        public Token(string value, Brush color)
            : this(value, color, false, false)
        {
        }
        public Token(string value, Brush color, bool isBold, bool isItalic)
        {
            Value = value;
            Color = color;
            IsBold = isBold;
            IsItalic = isItalic;
        }

        /// <summary>
        /// Each call builds a new Run from the current property values, so changes made after a
        /// call only affect later inlines.
        /// </summary>
        public virtual Inline GetInline()
        {
            Run run = new Run();
            run.Text = Value;
            run.Foreground = Color;
            // Bold maps to ExtraBlack rather than Bold, which gives a heavier weight.
            run.FontWeight = IsBold ? FontWeights.ExtraBlack : FontWeights.Normal;
            run.FontStyle = IsItalic ? FontStyles.Italic : FontStyles.Normal;

            return run;
        }
        #endregion

        public enum TokenType
        {
            KeyWord,
            Comment,
            String,
            Identifier,
            Other,
            None,
        }
    }
}
