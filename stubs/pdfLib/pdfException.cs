// Stand-in for pdfLib's exception: raised for fonts and documents the writer can't handle.
using System;

namespace pdfLib
{
    public class pdfException : Exception
    {
        public pdfException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
