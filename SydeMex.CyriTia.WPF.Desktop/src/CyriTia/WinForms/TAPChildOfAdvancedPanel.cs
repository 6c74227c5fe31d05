/*
 * Abstract TAPContainer subclass that adds only a parameterless constructor and an internal
 * Manager property whose getter returns null.
 */
using System.Windows.Forms;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia.WPF;

namespace SydeMex.CyriTia.WinForms
{
    internal abstract class TAPChildOfAdvancedPanel : TAPContainer
    {
        public TAPChildOfAdvancedPanel()
        {
        }

        internal TPivotManager Manager
        {
            get
            {
               return null;
            }
        }
    }
}
