/*
 * Carries event data asking whether a member may be displayed at a cube address, with a flag
 * marking totals; handlers read the address, member and flag, and may clear Allow, which starts
 * true.
 */
using System;
using System.Windows;
using System.IO.IsolatedStorage;
using System.Windows.Controls.Primitives;

namespace SydeMex.CyriTia.WPF
{
    public class TAllowDisplayMemberArgs : EventArgs
    {
        #region private declarations
        private bool fAllow = true;
        private ICubeAddress fAddress;
        private TMember fMember;
        private Boolean FIsTotal;
        #endregion
        #region public properties        
        public bool Allow { get { return fAllow; } set { fAllow = value; } }
        public ICubeAddress Address { get { return fAddress; } }
        public TMember Member { get { return fMember; } }
        public Boolean IsTotal { get { return FIsTotal; } }
        #endregion
        #region constructor
        internal TAllowDisplayMemberArgs(ICubeAddress address, TMember member, Boolean isTotal)
        {
            // A null address throws here; the stored address is whatever Clone returns, not the
            // caller's reference.
            fAddress = address.Clone();
            fMember = member;
            FIsTotal = isTotal;
        }
        #endregion
    }
}
