namespace MDX
{
    /// <summary>
    /// One parser message, with the place in the expression it refers to.
    /// </summary>
    public class Message
    {
        public Message(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
