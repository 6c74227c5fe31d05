/*
 * Holds an addon type together with a visibility flag as a plain mutable object whose properties
 * read and write their backing fields directly.
 */
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF.Chart.Export
{
    internal class TAddonPlaceBox
    {
        private TAddonType fAddonType;
        private bool fVisible;
        public TAddonType AddonType
        {
            get { return fAddonType; }
            set { fAddonType = value; }
        }
        public bool Visible
        {
            get { return fVisible; }
            set { fVisible = value; }
        }
        public TAddonPlaceBox() { }
    }
}
