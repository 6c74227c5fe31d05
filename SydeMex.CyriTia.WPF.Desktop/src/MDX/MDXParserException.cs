using System;
using System.Collections.Generic;
using System.Linq;

namespace MDX
{
    /// <summary>
    /// Thrown by MDXParser when the expression cannot be parsed; Messages says where and why.
    /// </summary>
    public class MDXParserException : Exception
    {
        public MDXParserException(List<Message> messages)
            : base(String.Join(Environment.NewLine, messages.Select(m => m.Text).ToArray()))
        {
            Messages = messages;
        }

        public List<Message> Messages { get; private set; }
    }
}
