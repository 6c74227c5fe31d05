using System.Drawing;

namespace SydeMex.CyriTia.WPF.Chart.Export
{
    /// <summary>A block of an exported chart page (such as the legend) with a place and size; it draws its frame.</summary>
    internal class TPTGlyphContainer
    {
        private int fWidth, fHeight;

        public TPTGlyphContainer(TOLAPGridGeneric AGrid)
        {
            Grid = AGrid;
        }

        public TOLAPGridGeneric Grid { get; private set; }
        public virtual int Left { get { return 0; } }
        public virtual int Top { get { return 0; } }
        public virtual int Width { get { return fWidth; } set { fWidth = value; } }
        public virtual int Height { get { return fHeight; } set { fHeight = value; } }

        internal virtual void Draw(Graphics g, Rectangle Clip)
        {
            if (Width <= 0 || Height <= 0) return;
            Rectangle r = Rectangle.Intersect(new Rectangle(Left, Top, Width - 1, Height - 1), Clip);
            if (!r.IsEmpty) g.DrawRectangle(Pens.Gray, r);
        }
    }
}
