/*
 * Parses an MDX string in two passes. Tokenize first turns the whole text into a token list closed
 * by an End token, collecting every lexical error. Then one method per precedence level walks that
 * list through the shared index fPos, from Comparison (lowest) down to Primary (highest).
 * ParseExpression must run before GetNode or FillTree; until it succeeds, both see no tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MDX
{
    /// <summary>
    /// Recursive-descent parser of MDX expressions. It builds the tree that Evaluator2 walks:
    /// operators (+ - * / = &lt; &lt;= &gt; &gt;=) and functions (lower-case name) are inner nodes
    /// with their operands; "(a, b)" is a "(tuple)" node, "{a, b}" a "{...}" node; x.Func(args) and
    /// x.Property become func(x, args). Names such as [Measures].[Sales] stay one leaf with their
    /// text; numbers keep their text, strings lose their quotes.
    /// </summary>
    public class MDXParser
    {
        /// <summary>
        /// End is a sentinel that Tokenize always appends, so Peek and Next never index past the
        /// list.
        /// </summary>
        enum TokenKind { End, Name, Number, String, Symbol }

        class Token
        {
            public TokenKind Kind;
            public string Text;
            /// <summary>
            /// True for [..] and &amp;[..] names. Such a token is never read as a function or
            /// property name.
            /// </summary>
            public bool Bracketed;
            /// <summary>
            /// Character offset of the token's first character; AddMessage turns it into a line and
            /// column.
            /// </summary>
            public int Position;
        }

        // Unbracketed names that end a member name after a dot and apply as functions to it.
        static readonly HashSet<string> fProperties = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "children", "count", "currentmember", "dimension", "firstchild", "firstsibling", "hierarchy",
            "lastchild", "lastsibling", "level", "members", "nextmember", "parent", "prevmember", "siblings"
        };

        readonly string fExpression;
        readonly List<Token> fTokens = new List<Token>();
        readonly List<Message> fMessages = new List<Message>();
        /// <summary>
        /// Index of the next unread token in fTokens.
        /// </summary>
        int fPos;
        /// <summary>
        /// Result tree. It is cleared at the start of each parse, so it stays null after a failed
        /// one.
        /// </summary>
        MDXNode fNode;

        public MDXParser(string expression)
        {
            // A null expression is treated as empty, which ParseExpression reports as "The
            // expression is empty".
            fExpression = expression ?? "";
        }

        /// <summary>
        /// Parses the expression; throws MDXParserException with every lexical error, or with the
        /// first syntax error.
        /// </summary>
        public void ParseExpression()
        {
            // Resetting all state lets the same parser run ParseExpression again.
            fNode = null;
            fPos = 0;
            fTokens.Clear();
            fMessages.Clear();
            Tokenize();
            // Parsing never starts on a token list that had lexical errors.
            if (fMessages.Count > 0)
                throw new MDXParserException(fMessages);
            if (Peek.Kind == TokenKind.End)
                Error(Peek, "The expression is empty");
            MDXNode node = Comparison();
            // Catches leftover tokens: in "1 2", Comparison stops after 1, and Peek is the Number
            // 2, giving "Unexpected '2'".
            if (Peek.Kind != TokenKind.End)
                Error(Peek, "Unexpected " + Describe(Peek));
            fNode = node;
        }

        public MDXNode GetNode()
        {
            return fNode;
        }

        /// <summary>
        /// Adds the parsed tree under the given node: the whole expression becomes its last child.
        /// </summary>
        public void FillTree(TreeNode parent)
        {
            if (fNode != null)
                Fill(parent, fNode);
        }

        /// <summary>
        /// Each MDXNode becomes a tree node with its Text, and its operands become children in
        /// order. "1+2" gives "+" with children "1" and "2".
        /// </summary>
        static void Fill(TreeNode parent, MDXNode node)
        {
            TreeNode t = parent.Nodes.Add(node.Text);
            foreach (MDXNode n in node.Nodes)
                Fill(t, n);
        }

        /// <summary>
        /// Each branch moves i past one token. An unknown character adds a message and scanning
        /// goes on, so several lexical errors can be reported together. An unclosed bracket or
        /// string stops scanning, since it runs to the end of the text.
        /// </summary>
        void Tokenize()
        {
            string s = fExpression;
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (Char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '[' || (c == '&' && i + 1 < s.Length && s[i + 1] == '['))
                {
                    // "]]" inside brackets stands for "]".
                    i += c == '[' ? 1 : 2;
                    // "[a]]b]" skips the pair "]]" and ends at the last ']'. The token keeps the
                    // raw text, doubled bracket included. "[a]]" has no closing bracket and
                    // reports the missing ']'.
                    while (i < s.Length && (s[i] != ']' || (i + 1 < s.Length && s[i + 1] == ']')))
                        i += s[i] == ']' ? 2 : 1;
                    if (i >= s.Length)
                    {
                        AddMessage(start, "Missing ']' after " + s.Substring(start));
                        break;
                    }
                    i++;
                    Add(TokenKind.Name, s.Substring(start, i - start), start, true);
                }
                else if (Char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (Char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                        i++;
                    Add(TokenKind.Name, s.Substring(start, i - start), start, false);
                }
                else if (Char.IsDigit(c) || (c == '.' && i + 1 < s.Length && Char.IsDigit(s[i + 1])))
                {
                    i = SkipDigits(s, i);
                    if (i + 1 < s.Length && s[i] == '.' && Char.IsDigit(s[i + 1]))
                        i = SkipDigits(s, i + 1);
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
                    {
                        int j = i + 1 < s.Length && (s[i + 1] == '+' || s[i + 1] == '-') ? i + 2 : i + 1;
                        if (j < s.Length && Char.IsDigit(s[j]))
                            i = SkipDigits(s, j);
                    }
                    Add(TokenKind.Number, s.Substring(start, i - start), start, false);
                }
                else if (c == '"' || c == '\'')
                {
                    // A doubled quote inside the string stands for one quote.
                    var text = new System.Text.StringBuilder();
                    i++;
                    while (i < s.Length && (s[i] != c || (i + 1 < s.Length && s[i + 1] == c)))
                    {
                        text.Append(s[i]);
                        i += s[i] == c ? 2 : 1;
                    }
                    if (i >= s.Length)
                    {
                        AddMessage(start, "Missing closing quote of the string " + s.Substring(start));
                        break;
                    }
                    i++;
                    Add(TokenKind.String, text.ToString(), start, false);
                }
                else if ((c == '<' || c == '>') && i + 1 < s.Length && s[i + 1] == '=')
                {
                    i += 2;
                    Add(TokenKind.Symbol, s.Substring(start, 2), start, false);
                }
                else if ("+-*/=<>(){},.".IndexOf(c) >= 0)
                {
                    i++;
                    Add(TokenKind.Symbol, c.ToString(), start, false);
                }
                else
                {
                    AddMessage(start, "Unexpected character '" + c + "'");
                    i++;
                }
            }
            // Positioned at the text's length, so an error at the end reports the column after the
            // last character.
            Add(TokenKind.End, "", s.Length, false);
        }

        static int SkipDigits(string s, int i)
        {
            while (i < s.Length && Char.IsDigit(s[i]))
                i++;
            return i;
        }

        void Add(TokenKind kind, string text, int position, bool bracketed)
        {
            fTokens.Add(new Token { Kind = kind, Text = text, Position = position, Bracketed = bracketed });
        }

        Token Peek
        {
            get { return fTokens[fPos]; }
        }

        /// <summary>
        /// At End it doesn't advance, so repeated Next calls keep returning End, and the parse
        /// loops stop there.
        /// </summary>
        Token Next()
        {
            Token t = fTokens[fPos];
            if (t.Kind != TokenKind.End)
                fPos++;
            return t;
        }

        bool IsSymbol(Token t, string text)
        {
            return t.Kind == TokenKind.Symbol && t.Text == text;
        }

        bool IsSymbol(string text)
        {
            return IsSymbol(Peek, text);
        }

        static string Describe(Token t)
        {
            return t.Kind == TokenKind.End ? "end of expression" : "'" + t.Text + "'";
        }

        void AddMessage(int position, string text)
        {
            int line = 1, lineStart = 0;
            for (int i = 0; i < position; i++)
                if (fExpression[i] == '\n')
                {
                    line++;
                    lineStart = i + 1;
                }
            fMessages.Add(new Message(String.Format("Line {0}, column {1}: {2}", line, position - lineStart + 1, text)));
        }

        /// <summary>
        /// Always throws, so only the first syntax error is reported, and no code after an Error
        /// call runs.
        /// </summary>
        void Error(Token t, string text)
        {
            AddMessage(t.Position, text);
            throw new MDXParserException(fMessages);
        }

        void Expect(string symbol)
        {
            if (!IsSymbol(symbol))
                Error(Peek, "'" + symbol + "' expected instead of " + Describe(Peek));
            Next();
        }

        /// <summary>
        /// Each binary level loops left-associatively: "1-2-3" becomes -(-(1,2),3), and
        /// "a&lt;b&lt;c" becomes &lt;(&lt;(a,b),c).
        /// </summary>
        MDXNode Comparison()
        {
            MDXNode left = Additive();
            while (IsSymbol("=") || IsSymbol("<") || IsSymbol("<=") || IsSymbol(">") || IsSymbol(">="))
                left = new MDXNode(Next().Text, left, Additive());
            return left;
        }

        MDXNode Additive()
        {
            MDXNode left = Term();
            while (IsSymbol("+") || IsSymbol("-"))
                left = new MDXNode(Next().Text, left, Term());
            return left;
        }

        MDXNode Term()
        {
            MDXNode left = Unary();
            while (IsSymbol("*") || IsSymbol("/"))
                left = new MDXNode(Next().Text, left, Unary());
            return left;
        }

        /// <summary>
        /// A unary minus is a "-" node with one operand, so it differs from a binary "-" only by
        /// its child count; "--1" nests two of them. A unary plus leaves no node.
        /// </summary>
        MDXNode Unary()
        {
            if (IsSymbol("-"))
            {
                Next();
                return new MDXNode("-", Unary());
            }
            if (IsSymbol("+"))
            {
                Next();
                return Unary();
            }
            return Postfix();
        }

        // x.Func(args) and x.Property become func(x, args) and property(x).
        MDXNode Postfix()
        {
            // "[A].Children.Count": NameOrCall stops before Children, then this loop builds
            // children([A]) and then count(children([A])). "x.Item(1)" becomes item(x, 1). A
            // bracketed name after the dot is an error.
            MDXNode node = Primary();
            while (IsSymbol("."))
            {
                Next();
                Token name = Next();
                if (name.Kind != TokenKind.Name || name.Bracketed)
                    Error(name, "Function name expected instead of " + Describe(name));
                MDXNode call = new MDXNode(name.Text.ToLowerInvariant(), node);
                if (IsSymbol("("))
                {
                    Next();
                    Arguments(call, ")");
                }
                node = call;
            }
            return node;
        }

        MDXNode Primary()
        {
            Token t = Peek;
            if (t.Kind == TokenKind.Number || t.Kind == TokenKind.String)
                return new MDXNode(Next().Text);
            if (t.Kind == TokenKind.Name)
                return NameOrCall();
            if (IsSymbol("("))
            {
                Next();
                if (IsSymbol(")"))
                    Error(Peek, "Expression expected instead of ')'");
                MDXNode tuple = new MDXNode("(tuple)");
                Arguments(tuple, ")");
                // A single parenthesized expression is returned bare, so "(1+2)" is just the "+"
                // node. "(a, b)" stays a "(tuple)" node, and "()" is an error.
                return tuple.Nodes.Count == 1 ? tuple.Nodes[0] : tuple;
            }
            if (IsSymbol("{"))
            {
                Next();
                // "{}" is allowed and gives a "{...}" node with no children.
                MDXNode set = new MDXNode("{...}");
                Arguments(set, "}");
                return set;
            }
            Error(t, "Unexpected " + Describe(t));
            return null;
        }

        /// <summary>
        /// A plain name followed by "(" is a call with a lower-cased name. A bracketed name never
        /// is: after "[F]", the "(" is left unread, and ParseExpression then reports "Unexpected
        /// '('".
        /// </summary>
        MDXNode NameOrCall()
        {
            Token t = Next();
            if (!t.Bracketed && IsSymbol("("))
            {
                Next();
                MDXNode call = new MDXNode(t.Text.ToLowerInvariant());
                Arguments(call, ")");
                return call;
            }
            string name = t.Text;
            while (IsSymbol("."))
            {
                // fPos is on a '.', which is not End, so a token follows it. The Name check runs
                // before fTokens[fPos + 2] is read, and a Name is never End, so that index is also
                // in range.
                Token part = fTokens[fPos + 1];
                if (part.Kind != TokenKind.Name)
                    Error(part, "Name expected instead of " + Describe(part));
                // A plain name that is a property or is followed by "(" is left to Postfix.
                if (!part.Bracketed && (fProperties.Contains(part.Text) || IsSymbol(fTokens[fPos + 2], "(")))
                    break;
                // Takes the dot and the name part. Spacing is dropped, so "[A] . [B]" gives the
                // leaf "[A].[B]", and "Time.Year.Members" gives members(Time.Year).
                fPos += 2;
                name += "." + part.Text;
            }
            return new MDXNode(name);
        }

        /// <summary>
        /// The closer itself is consumed. An empty list leaves no operands, as in "f()". A trailing
        /// comma, as in "f(1,)", reaches Primary on ")" and reports it as unexpected.
        /// </summary>
        void Arguments(MDXNode call, string closer)
        {
            if (IsSymbol(closer))
            {
                Next();
                return;
            }
            call.Nodes.Add(Comparison());
            while (IsSymbol(","))
            {
                Next();
                call.Nodes.Add(Comparison());
            }
            Expect(closer);
        }
    }
}
