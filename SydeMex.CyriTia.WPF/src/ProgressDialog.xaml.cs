/*
 * A WPF progress window whose constructor loads its XAML-defined content and then sets the window
 * icon.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Interop;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// Interaction logic for ProgressDialog.xaml
	/// </summary>
	public partial class ProgressDialog : Window
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProgressDialog()
		{
			this.InitializeComponent();
			// This runs after InitializeComponent, so it replaces any icon that the XAML sets.
			Icon = RadarExtensions.GetAppMainWinIcon(this);
        }
	}
}
