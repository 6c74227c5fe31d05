/*
 * A WPF toolbar control that drives a TOLAPGrid assigned through the Grid property, which must be
 * set before the control loads or the control disables itself. On load it fills the export
 * drop-down from TConvertType.Items and appends a settings entry. Other buttons use file dialogs
 * to load and save XML layouts and to save a PNG snapshot, and they copy data and create
 * calculated measures. The panel menu handlers collapse or restore the grid's left column, keeping
 * the last visible width in fVisiblePanels. ApplyStatus supplies hint text for toolbar elements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Windows.Media.Imaging;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Grid
{
	public partial class rsToolbox : UserControl, IToolboxProvider, IStatusable
	{
		/// <summary>
		/// Set by EnableConnection and cleared by DisableConnection; btConnect_Click calls it only
		/// when it is non-null.
		/// </summary>
		Action Connect;
		gVisiblePanels fVisiblePanels;
		internal class gVisiblePanels
		{
			internal bool QuickFilter, CubeStructureTree, RowsArea, ValuesArea, FilterArea, ColumnsArea;
			/// <summary>
			/// Last nonzero width of mainGrid's first column, used to restore that column after the
			/// data-only view sets it to 0.
			/// </summary>
			internal GridLength colWidth;
		}
		private TCyriTia.ProgressHelper progressHelper;
		private TOLAPGrid fGrid;		
		/// <summary>
		/// Read by every handler at the moment it runs, so replacing the grid later affects all
		/// buttons and menus.
		/// </summary>
		public TOLAPGrid Grid
		{
			get
			{
				return fGrid;
			}
			set
			{
				fGrid = value;
			}
		}
		
		public rsToolbox()
		{
			InitializeComponent();
			this.Loaded += rsToolbox_Loaded;
		}

		private void rsToolbox_Loaded(object sender, RoutedEventArgs e)
		{
			// With no grid the toolbar stays disabled, and neither the export menu nor
			// fVisiblePanels is set up.
			if (this.Grid == null)
			{
				this.IsEnabled = false;
				return;
			}
			// Clearing first means a repeated Loaded event rebuilds the menu instead of appending
			// duplicate entries.
			this.btnExportTo.Items.Clear();
			foreach (var exportData in TConvertType.Items)
			{
				AddExportItem(exportData);
			}
			this.btnExportTo.Items.Add(new Separator());
			var exportSettings = new MenuItem();
			exportSettings.Header = "Export settings";
			exportSettings.Click += delegate(object sender1, RoutedEventArgs e1)
			{
				// Reads this.Grid at click time, not at load time.
				this.Grid.OLAPExport.ShowSettings();
			};
			this.btnExportTo.Items.Add(exportSettings);
			if (fVisiblePanels == null)
				fVisiblePanels = new gVisiblePanels();
			// A zero width is skipped so that an already collapsed column does not overwrite the
			// remembered width.
			if (this.Grid.mainGrid.ColumnDefinitions[0].Width.Value != 0)
				fVisiblePanels.colWidth = this.Grid.mainGrid.ColumnDefinitions[0].Width;
		}

		/// <summary>
		/// Each menu item's Click handler captures its own AConvertType, so each item exports in
		/// its own format.
		/// </summary>
		private void AddExportItem(TConvertType AConvertType)
		{
			var item = new MenuItem();
			item.Icon = GetImage(AConvertType.Image);
			item.Header = AConvertType.Description;
			item.Click += delegate(object sender, RoutedEventArgs e)
			{
				var dialog = new SaveFileDialog();
				dialog.DefaultExt = AConvertType.Extention;
				dialog.Title = String.Format("Export to {0} file", AConvertType.ToString());
				// For example, a type whose ToString gives "PDF" and whose Extention is "pdf"
				// produces the filter "PDF files(*.pdf)|*.pdf".
				dialog.Filter = String.Format("{0} files(*.{1})|*.{1}", AConvertType.ToString(), AConvertType.Extention);

				// ShowDialog returns a nullable bool, so a cancelled or unresolved dialog does not
				// export.
				if (dialog.ShowDialog() == true)
				{
					this.Grid.OLAPExport.ExportTo(dialog.FileName, AConvertType);
				}
			};
			this.btnExportTo.Items.Add(item);
		}

		/// <summary>
		/// Wraps an image source in a new Image element so that it can be used as a MenuItem icon.
		/// </summary>
		internal static Image GetImage(System.Windows.Media.ImageSource AImageSource)
		{
			System.Windows.Media.ImageSource imageSource = AImageSource;

			var retVal = new Image()
			{
				Source = imageSource
			};
			return retVal;
		}

		private void btConnect_Click(object sender, RoutedEventArgs e)
		{
			if (this.Connect != null) 
				this.Connect();
		}

		private void btLoad_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog op = new OpenFileDialog();
			op.DefaultExt = "xml";
			op.Filter = "XML files|*.xml";
			// On cancel the current layout is left untouched.
			if (op.ShowDialog() == true)
				this.Grid.Serializer.ReadXML(op.FileName);
		}

		private void btSave_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog op = new SaveFileDialog();
			op.DefaultExt = "xml";
			op.Filter = "XML files|*.xml";
			if (op.ShowDialog() == true)
				this.Grid.Serializer.WriteXML(op.FileName);	
		}

		private void btCopy_Click(object sender, RoutedEventArgs e)
		{
			Grid.iGrid.CopyDataToClipBoard();
		}

		/// <summary>
		/// Renders the grid at its current on-screen size into a PNG file.
		/// </summary>
		private void btExportJpg_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog op = new SaveFileDialog();
			op.DefaultExt = "png";
			op.Filter = "PNG files|*.png";
			if (op.ShowDialog() == true)
			{
				// At 96 DPI one device-independent unit maps to one pixel, so the bitmap size
				// equals ActualWidth × ActualHeight rounded to integers.
				RenderTargetBitmap rtb = new RenderTargetBitmap(Convert.ToInt32(Grid.ActualWidth)
																, Convert.ToInt32(Grid.ActualHeight)
																, 96d
																, 96d
																, System.Windows.Media.PixelFormats.Pbgra32);
				rtb.Render(Grid);
				BitmapEncoder pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
				pngEncoder.Frames.Add(BitmapFrame.Create(rtb));
				// File.Create replaces any existing file, and the using block closes the stream
				// once the encoder has written it.
				using (var fs = System.IO.File.Create(op.FileName))
				{
					pngEncoder.Save(fs);
				}
			}

		}
		
		public void EnableConnection(Action connectionCallback)
		{
			this.Connect = connectionCallback;
			// The connect button and its separator are shown or collapsed together.
			this.btConnect.Visibility = Visibility.Visible;
			this.sepConnect.Visibility = Visibility.Visible;
		}

		public void DisableConnection()
		{
			this.Connect = null;
			this.btConnect.Visibility = Visibility.Collapsed;
			this.sepConnect.Visibility = Visibility.Collapsed;
		}

		private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
		{

		}

		/// <summary>
		/// If the left column is collapsed, this restores the saved width and a 2-unit splitter
		/// column. It then sets the splitter to 0 when none of the four left-side panels is allowed
		/// and to 2 otherwise. The next three handlers repeat these steps.
		/// </summary>
		private void quickFltrMItem_Click(object sender, RoutedEventArgs e)
		{
			if (Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0)
			{
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}

			// These flags are read as they stand when the handler runs. The filter area and
			// columns area flags are not part of this test.
			if ((!Grid.VisiblePanels.AllowQuickFilter)
				&& (!Grid.VisiblePanels.AllowCubeStructureTree)
				&& (!Grid.VisiblePanels.AllowRowsArea)
				&& (!Grid.VisiblePanels.AllowValuesArea)
				)
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}

			Grid.ResizeCommonPivotPanels();
		}

		private void treePanelMItem_Click(object sender, RoutedEventArgs e)
		{
			if (Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0)
			{
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}

			if ((!Grid.VisiblePanels.AllowQuickFilter)
				&& (!Grid.VisiblePanels.AllowCubeStructureTree)
				&& (!Grid.VisiblePanels.AllowRowsArea)
				&& (!Grid.VisiblePanels.AllowValuesArea)
				)
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		private void rowPanelMItem_Click(object sender, RoutedEventArgs e)
		{
			if (Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0)
			{
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}

			if ((!Grid.VisiblePanels.AllowQuickFilter)
				&& (!Grid.VisiblePanels.AllowCubeStructureTree)
				&& (!Grid.VisiblePanels.AllowRowsArea)
				&& (!Grid.VisiblePanels.AllowValuesArea)
				)
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		private void valsPanelMItem_Click(object sender, RoutedEventArgs e)
		{
			if (Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0)
			{
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}

			if ((!Grid.VisiblePanels.AllowQuickFilter)
				&& (!Grid.VisiblePanels.AllowCubeStructureTree)
				&& (!Grid.VisiblePanels.AllowRowsArea)
				&& (!Grid.VisiblePanels.AllowValuesArea)
				)
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else
			{
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		/// <summary>
		/// The filter and columns area toggles leave the column widths alone and only resize the
		/// pivot panels.
		/// </summary>
		private void filtAreaPanelMItem_Click(object sender, RoutedEventArgs e)
		{
			Grid.ResizeCommonPivotPanels();
		}

		private void columnsAreaPanelMItem_Click(object sender, RoutedEventArgs e)
		{
			Grid.ResizeCommonPivotPanels();
		}

		private void showAllMenuItem_Click(object sender, RoutedEventArgs e)
		{
			// The left column is restored before all six flags are set, so the panels reappear at
			// their earlier width.
			if (Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0)
			{
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.VisiblePanels.AllowQuickFilter = true;
			Grid.VisiblePanels.AllowCubeStructureTree = true;
			Grid.VisiblePanels.AllowRowsArea = true;
			Grid.VisiblePanels.AllowValuesArea = true;
			Grid.VisiblePanels.AllowFilterArea = true;
			Grid.VisiblePanels.AllowColumnsArea = true;

			quickFltrMItem.IsChecked = true;
			treePanelMItem.IsChecked = true;
			rowPanelMItem.IsChecked = true;
			valsPanelMItem.IsChecked = true;
			filtAreaPanelMItem.IsChecked = true;
			columnsAreaPanelMItem.IsChecked = true;

			// The two view buttons swap, so only the one for the opposite view is offered.
			btDataArea.Visibility = Visibility.Visible;
			btAllAreas.Visibility = Visibility.Collapsed;

			Grid.ResizeCommonPivotPanels();
		}

		private void showDataAreaMenuItem_Click(object sender, RoutedEventArgs e)
		{
			// The width must be saved before it is set to 0. The guard keeps a second call from
			// replacing the saved width with 0.
			if (Grid.mainGrid.ColumnDefinitions[0].Width.Value != 0)
			{
				fVisiblePanels.colWidth = Grid.mainGrid.ColumnDefinitions[0].Width;
				Grid.mainGrid.ColumnDefinitions[0].Width = new GridLength(0);
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}

			Grid.VisiblePanels.AllowQuickFilter = false;
			Grid.VisiblePanels.AllowCubeStructureTree = false;
			Grid.VisiblePanels.AllowRowsArea = false;
			Grid.VisiblePanels.AllowValuesArea = false;
			Grid.VisiblePanels.AllowFilterArea = false;
			Grid.VisiblePanels.AllowColumnsArea = false;

			quickFltrMItem.IsChecked = false;
			treePanelMItem.IsChecked = false;
			rowPanelMItem.IsChecked = false;
			valsPanelMItem.IsChecked = false;
			filtAreaPanelMItem.IsChecked = false;
			columnsAreaPanelMItem.IsChecked = false;

			btDataArea.Visibility = Visibility.Collapsed;
			btAllAreas.Visibility = Visibility.Visible;
			
			Grid.ResizeCommonPivotPanels();
		}

		private void btSwAllPanels_Click(object sender, RoutedEventArgs e)
		{
			// Opens the panel menu instead of toggling anything directly.
			mMenuItem.IsSubmenuOpen = true;
		}

		private void btCreateMesure_Click(object sender, RoutedEventArgs e)
		{
			// The editor starts with an empty expression and name and the "Standard" format, and
			// fills them through ref when it returns true.
			var exp = "";
			var name = "";
			var format = "Standard";
			TOLAPGridGeneric grid = Grid;
			
			if (FormulaEditor.EditExpression(grid, ref exp, ref name, ref format))
			{
				// BeginUpdate and EndUpdate bracket the adding and placing of the measure, which
				// goes into the column area.
				grid.BeginUpdate();
				TMeasure md = grid.Measures.AddCalculatedMeasure(name);
				md.DefaultFormat = format;
				md.Expression = exp;
				grid.PivotingP(md, 0, null, TLayoutArea.laCol);
				grid.EndUpdate();
			}
		}

		#region IStatusable Members

		/// <summary>
		/// Returns on the first element that matches. A Button with one of the listed names returns
		/// its hint, or null for btCreateMeasure and btCopy, and that also ends the search. A
		/// Button with any other name is skipped. Any MenuItem returns the export hint. An empty
		/// list gives null.
		/// </summary>
		public string ApplyStatus(IEnumerable<UIElement> list)
		{
			foreach (var item in list)
			{
				if (item is Button)
				{
					String name = ((Button)item).Name;

					if (!String.IsNullOrEmpty(name))
					switch (name)
					{
						case "btConnect":
                            return RadarUtils.GetResStr("hint_ConnectTo");
						case "btLoad":
                            return RadarUtils.GetResStr("hint_LoadReport");
						case "btSave":
                            return RadarUtils.GetResStr("hint_SaveReport");
						case "btCreateMeasure":
							return null;
						case "btAllAreas":
                            return RadarUtils.GetResStr("hint_ShowHidePanels");
						case "btDataArea":
                            return RadarUtils.GetResStr("hint_ShowHidePanels");
						case "btCopy":
							return null;
						case "btSwAllPanels":
                            return RadarUtils.GetResStr("hint_ShowHidePanels");
					}
				}

				if (item is MenuItem)
				{
                    // "..." is passed as the first argument to the localized export hint format.
                    return String.Format(RadarUtils.GetResStr("hint_ExportTo"), "...");
				}
			}

			return null;
		}

		#endregion

	}
}
