// Stand-in for pdfLib's image reference: the caller's image, handed to PDFsharp as PNG when first drawn.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;

namespace pdfLib
{
    public class pdfImageReference
    {
        private readonly Image _Image;
        private XImage _XImage;

        public pdfImageReference(Image image)
        {
            _Image = image;
        }

        internal Image image { get { return _Image; } }

        internal XImage getImage()
        {
            if (_XImage == null)
            {
                MemoryStream ms = new MemoryStream();
                _Image.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                _XImage = XImage.FromStream(ms);
            }
            return _XImage;
        }
    }
}
