using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using SydeMex.CyriTia.WPF.Core;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Dialogs;
using SydeMex.CyriTia.WPF.ArrangementGrid;
using System.Windows.Interop;
using SydeMex.CyriTia.WPF.GridsStuff;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.GridFwk;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// Interaction logic for ProgressDialog.xaml
	/// </summary>
	public partial class ProgressDialog : Window
	{
		/// <summary>
		/// The dialog takes its icon from the application's main window so that it matches the
		/// host.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProgressDialog()
		{
			this.InitializeComponent();
			// This runs after InitializeComponent, so it overrides any icon set in the XAML.
			Icon = RadarExtensions.GetAppMainWinIcon(this);
        }
	}
}
