/*
 * Lets the user choose a cube. If the grid's cube implements IMSASConnectionInfoProvider, its
 * connection dialog is shown, and the cube is reactivated only when the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.Demo.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.MSAS.Examples.Grid
{
    class BrowseCube : GridExample
    {
        public BrowseCube(IView view) : base(view) { }

        public override string DisplayName
        {
            get { return "Browse cube"; }
        }

        public override string DescriptionFile
        {
            get { return ""; }
        }

        protected override void Init()
        {
            try
            {
                IMSASConnectionInfoProvider ci = this.Grid.Cube as IMSASConnectionInfoProvider;
                if ((ci != null) && (ci.ShowConnectionDialog()))
                {
                    // Switching Active off and then on again reactivates the cube after the dialog
                    // has been confirmed.
                    this.Grid.Cube.Active = false;
                    this.Grid.Cube.Active = true;
                }
            }
            catch { }
        }
    }
}
