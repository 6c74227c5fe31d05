namespace Visifire.Commons
{
    internal static class Helper
    {
        /// <summary>
        /// Texts typed in XAML or code carry line breaks as the two characters "\n"; they become real line breaks.
        /// </summary>
        internal static string GetFormattedMultilineText(string text)
        {
            return text == null ? null : text.Replace("\\n", "\n");
        }
    }
}
