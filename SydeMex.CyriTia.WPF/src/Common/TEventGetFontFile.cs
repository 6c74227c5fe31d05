using System.Drawing;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>Asks the host for the TrueType file of a font (PDF export embeds it).</summary>
    public delegate void TEventGetFontFile(object sender, TEventGetFontFileArgs e);

    public class TEventGetFontFileArgs
    {
        public TEventGetFontFileArgs(Font font)
        {
            Font = font;
        }

        /// <summary>The font the export needs.</summary>
        public Font Font { get; private set; }

        /// <summary>The font file the handler sets; empty when it sets none.</summary>
        public string FileName { get; set; } = "";
    }
}
