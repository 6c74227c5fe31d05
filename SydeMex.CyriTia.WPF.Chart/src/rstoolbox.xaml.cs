/*
 * A toolbar for the TOLAPChart held in Grid. When the control loads, it fills the export menu. Its
 * button handlers load or save the layout as XML, save the chart as a PNG, run an optional connect
 * callback and add calculated measures. Its panel menu handlers collapse or reopen columns 0 and 1
 * of the chart's mainGrid and then call ResizeCommonPivotPanels. fVisiblePanels.colWidth keeps the
 * last open width of column 0, which those handlers restore. That record is created in the Loaded
 * handler, so Grid must be set before the control loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WPF.Chart {
	internal partial class rsToolbox : UserControl, IToolboxProvider, IStatusable {
		/// <summary>
		/// Set by EnableConnection and cleared by DisableConnection; btConnect_Click invokes it
		/// only while it is non-null.
		/// </summary>
		private Action Connect;

		/// <summary>
		/// Must be assigned before Loaded fires; if it is still null then, the whole control is
		/// disabled and no menus or events are wired.
		/// </summary>
		public TOLAPChart Grid { get; set; }

		internal class gVisiblePanels {
			internal bool QuickFilter;
			internal bool CubeStructureTree;
			internal bool RowsArea;
			internal bool ValuesArea;
			internal bool FilterArea;
			internal bool ColumnsArea;
			internal bool ColorArea;
			internal bool SizeArea;
			internal bool ShapeArea;
			internal bool LegendsArea;
			internal bool DetailsArea;
			/// <summary>
			/// The last non-zero width of column 0, used by every handler that reopens the column
			/// after it has been collapsed to 0.
			/// </summary>
			internal GridLength colWidth;

			public gVisiblePanels() {}
		}

		/// <summary>
		/// Stays null until the first Loaded event; later Loaded events reuse the same instance.
		/// </summary>
		gVisiblePanels fVisiblePanels;
		TCyriTia.ProgressHelper progressHelper;

		public rsToolbox() {
			InitializeComponent();
			// Setup is deferred to Loaded because Grid is assigned after construction.
			this.Loaded += new System.Windows.RoutedEventHandler(rsToolbox_Loaded);
		}

		private void Grid_HideColorPanel(object sender, EventArgs e) {
			colorAreaPanelMItem.IsEnabled = false;
		}

		/// <summary>
		/// The color area is allowed only while btDataArea is visible, meaning the full panel set
		/// is shown; in data-only mode btDataArea is collapsed and the area stays disallowed. The
		/// menu item is re-enabled in both cases.
		/// </summary>
		private void Grid_ShowColorPanel(object sender, EventArgs e) {
			if(btDataArea.Visibility == System.Windows.Visibility.Collapsed) {
				Grid.VisiblePanels.AllowColorArea = false;
			}
			else {
				Grid.VisiblePanels.AllowColorArea = true;
			}
			colorAreaPanelMItem.IsEnabled = true;
		}

		private void rsToolbox_Loaded(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid == null) {
				this.IsEnabled = false;
				return;
			}

			// Clearing first means a repeated Loaded event rebuilds the export menu instead of
			// appending a second copy.
			btnExportTo.Items.Clear();
			// Each type is filtered in AddExportItem. The separator and the "Export settings" item
			// are added even when no export type is allowed.
			foreach(TConvertType ConvertType in TConvertType.Items) {
				AddExportItem(ConvertType);
			}
			btnExportTo.Items.Add(new Separator());
			MenuItem xBMI;
			xBMI = new MenuItem();
			xBMI.Header = "Export settings";
			xBMI.Click += (object sender1, System.Windows.RoutedEventArgs e1) => { Grid.OLAPExport.ShowSettings(); };
			btnExportTo.Items.Add(xBMI);
			// Column 0's width is captured here while it is open so that later restores have a
			// non-zero width to return to after column 0 has been collapsed to 0.
			if(fVisiblePanels == null) {
				fVisiblePanels = new gVisiblePanels();
				fVisiblePanels.colWidth = Grid.mainGrid.ColumnDefinitions[0].Width;
			}
			else if(Grid.mainGrid.ColumnDefinitions[0].Width.Value != 0) {
				fVisiblePanels.colWidth = Grid.mainGrid.ColumnDefinitions[0].Width;
			}

			Grid.ShowColorPanel += new System.EventHandler(Grid_ShowColorPanel);
			Grid.HideColorPanel += new System.EventHandler(Grid_HideColorPanel);
		}

		/// <summary>
		/// Adds a menu item for one export type only when Grid.AllowedConvertType contains it. The
		/// click lambda captures AConvertType, so each item exports in its own format.
		/// </summary>
		private void AddExportItem(TConvertType AConvertType) {
			if(!Grid.AllowedConvertType.Contains(AConvertType)) {
				return;
			}
			MenuItem bmi = new MenuItem();
			bmi.Icon = GetImage(AConvertType.Image);
			bmi.Header = AConvertType.Description;
			bmi.Click += (sender, e) => {
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.DefaultExt = AConvertType.Extention;
				sfd.Title = string.Format("Export to {0} file", AConvertType);
				// For a type whose string form is "Html" with extension "htm", this gives "Html
				// files(*.htm)|*.htm".
				sfd.Filter = string.Format("{0} files(*.{1})|*.{1}", AConvertType, AConvertType.Extention);
				// ShowDialog returns a nullable bool. Only true, meaning a file was chosen, starts
				// the export; a cancelled dialog does nothing.
				bool? result = sfd.ShowDialog();
				if(result == true) {
					Grid.OLAPExport.ExportTo(sfd.FileName, AConvertType);
				}
			};
			btnExportTo.Items.Add(bmi);
		}

		/// <summary>
		/// Returns a new Image element on every call, so each menu item gets its own icon element;
		/// a WPF visual can have only one parent.
		/// </summary>
		internal static Image GetImage(ImageSource AImageSource) {
			ImageSource imageSource = AImageSource;
			return new Image {Source = imageSource};
		}

		private void btConnect_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Connect != null)
				Connect();
		}

		/// <summary>
		/// Replaces the chart's state with the contents of the chosen XML file through
		/// Grid.Serializer; nothing happens if the dialog is cancelled.
		/// </summary>
		private void btLoad_Click(object sender, System.Windows.RoutedEventArgs e) {
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = "xml";
			dlg.Filter = "XML files|*.xml";
			if(dlg.ShowDialog() == true) {
				Grid.Serializer.ReadXML(dlg.FileName);
			}
		}

		private void btSave_Click(object sender, System.Windows.RoutedEventArgs e) {
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.DefaultExt = "xml";
			dlg.Filter = "XML files|*.xml";
			if(dlg.ShowDialog() == true) {
				Grid.Serializer.WriteXML(dlg.FileName);
			}
		}

		private void btCopy_Click(object sender, System.Windows.RoutedEventArgs e) {
		}

		/// <summary>
		/// Despite the handler name, the chart is encoded as PNG, matching the dialog's extension
		/// and filter.
		/// </summary>
		private void btExportJpg_Click(object sender, System.Windows.RoutedEventArgs e) {
			Microsoft.Win32.SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
			saveFileDialog1.DefaultExt = "png";
			saveFileDialog1.Filter = "PNG files|*.png";
			if(saveFileDialog1.ShowDialog() == true) {
				// The chart's actual size is rounded to whole pixels; Convert.ToInt32 rounds
				// halves to even, so 640.5 becomes 640. At 96 DPI, one device-independent unit
				// maps to one pixel.
				System.Windows.Media.Imaging.RenderTargetBitmap rtb = new System.Windows.Media.Imaging.RenderTargetBitmap(System.Convert.ToInt32(Grid.ActualWidth), System.Convert.ToInt32(Grid.ActualHeight), 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
				rtb.Render(Grid);
				System.Windows.Media.Imaging.BitmapEncoder pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
				pngEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(rtb));
				// File.Create overwrites an existing file, and disposing the stream after Save
				// flushes the encoded PNG to disk.
				using(Stream fs = System.IO.File.Create(saveFileDialog1.FileName)) {
					pngEncoder.Save(fs);
				}
			}
		}

		/// <summary>
		/// Stores the callback and shows the connect button and its separator; DisableConnection
		/// reverses all three steps.
		/// </summary>
		public void EnableConnection(Action connectionCallback) {
			Connect = connectionCallback;
			this.btConnect.Visibility = Visibility.Visible;
			this.sepConnect.Visibility = Visibility.Visible;
		}

		public void DisableConnection() {
			Connect = null;
			this.btConnect.Visibility = Visibility.Collapsed;
			this.sepConnect.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// If column 0 is collapsed, restores it to the saved width and column 1 to 2 pixels. It
		/// then allows every panel and swaps the toggle buttons. ResizeCommonPivotPanels runs last
		/// so that it sees the new flags.
		/// </summary>
		private void showAllMenuItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.VisiblePanels.AllowQuickFilter = true;
			Grid.VisiblePanels.AllowCubeStructureTree = true;
			Grid.VisiblePanels.AllowRowsArea = true;
			Grid.VisiblePanels.AllowValuesArea = true;
			Grid.VisiblePanels.AllowFilterArea = true;
			Grid.VisiblePanels.AllowColumnsArea = true;
			Grid.VisiblePanels.AllowColorArea = true;
			Grid.VisiblePanels.AllowSizeArea = true;
			Grid.VisiblePanels.AllowShapeArea = true;
			Grid.VisiblePanels.AllowDetailsArea = true;
			Grid.VisiblePanels.AllowLegends = true;
			btDataArea.Visibility = Visibility.Visible;
			btAllAreas.Visibility = Visibility.Collapsed;
			Grid.ResizeCommonPivotPanels();

		}

		/// <summary>
		/// The width is saved only while column 0 is open, so a second click in data-only mode
		/// cannot overwrite the saved width with 0.
		/// </summary>
		private void showDataAreaMenuItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value != 0) {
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
			Grid.VisiblePanels.AllowColorArea = false;
			Grid.VisiblePanels.AllowSizeArea = false;
			Grid.VisiblePanels.AllowShapeArea = false;
			Grid.VisiblePanels.AllowDetailsArea = false;
			Grid.VisiblePanels.AllowLegends = false;
			// btDataArea being collapsed is the state that Grid_ShowColorPanel reads to keep the
			// color area disallowed.
			btDataArea.Visibility = Visibility.Collapsed;
			btAllAreas.Visibility = Visibility.Visible;
			Grid.ResizeCommonPivotPanels();
		}

		/// <summary>
		/// Reopens column 0 if needed, then sizes column 1 from three flags. If the tree, rows and
		/// values areas are all disallowed, column 1 gets 0 pixels; if any one is allowed, it gets
		/// 2.
		/// </summary>
		private void treePanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {

			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}

			// This check overrides the 2-pixel width set just above, so column 1 is closed again
			// when none of the three panels is allowed.
			if(!Grid.VisiblePanels.AllowCubeStructureTree && !Grid.VisiblePanels.AllowRowsArea && !Grid.VisiblePanels.AllowValuesArea) {
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else {
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		/// <summary>
		/// Uses the same reopen-then-size rule for columns 0 and 1 as treePanelMItem_Click.
		/// </summary>
		private void rowsAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			if(!Grid.VisiblePanels.AllowCubeStructureTree && !Grid.VisiblePanels.AllowRowsArea && !Grid.VisiblePanels.AllowValuesArea) {
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else {
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		/// <summary>
		/// Uses the same rule as the tree and rows handlers.
		/// </summary>
		private void valuesPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			if(!Grid.VisiblePanels.AllowCubeStructureTree && !Grid.VisiblePanels.AllowRowsArea && !Grid.VisiblePanels.AllowValuesArea) {
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(0);
			}
			else {
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		/// <summary>
		/// The color, size, shape, details and legends handlers only reopen column 0 and leave
		/// column 1 at 2 pixels; they do not check the three panel flags.
		/// </summary>
		private void colorAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		private void sizeAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		private void shapeAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		private void detailsAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		private void legendsAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			if(Grid.mainGrid.ColumnDefinitions[0].Width.Value == 0) {
				Grid.mainGrid.ColumnDefinitions[0].Width = fVisiblePanels.colWidth;
				Grid.mainGrid.ColumnDefinitions[1].Width = new GridLength(2);
			}
			Grid.ResizeCommonPivotPanels();
		}

		/// <summary>
		/// The filter and columns handlers change no column widths and only resize the pivot
		/// panels.
		/// </summary>
		private void filterAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			Grid.ResizeCommonPivotPanels();
		}

		private void columnsAreaPanelMItem_Click(object sender, System.Windows.RoutedEventArgs e) {
			Grid.ResizeCommonPivotPanels();
		}

		private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e) {
		}

		private void btSwAllPanels_Click(object sender, System.Windows.RoutedEventArgs e) {
			// Opens the submenu of swAllPanelMI directly when the button is clicked.
			swAllPanelMI.IsSubmenuOpen = true;
		}

		/// <summary>
		/// Starts the editor with an empty formula and name and the "Standard" format, which
		/// EditExpression can change through its ref arguments. Only a true result creates the
		/// measure.
		/// </summary>
		private void btCreateMesure_Click(object sender, RoutedEventArgs e) {
			string FormulaString = string.Empty;
			string MeasureName = string.Empty;
			string measureFormat = "Standard";
			TOLAPGridGeneric OlapGrid = this.Grid;
			bool Result = FormulaEditor.EditExpression(OlapGrid, ref FormulaString, ref MeasureName, ref measureFormat);
			if(Result) {
				// Adding the measure, setting its format and expression, and moving it happen
				// between BeginUpdate and EndUpdate as one batch.
				OlapGrid.BeginUpdate();
				TMeasure Measure = OlapGrid.Measures.AddCalculatedMeasure(MeasureName);
				Measure.DefaultFormat = measureFormat;
				Measure.Expression = FormulaString;
				// Moves the new measure from no layout area (laNone) into the tree area (laTree).
				OlapGrid.PivotingP(Measure, TLayoutArea.laNone, (TMeasureGroup)null, TLayoutArea.laTree);
				OlapGrid.EndUpdate();
			}
		}

		/// <summary>
		/// Returns the hint for the first element in list that matches. Buttons with an empty name
		/// are skipped. A named button not listed in the switch falls through, and the loop moves
		/// on. An empty list, or one with no match, returns null.
		/// </summary>
		public string ApplyStatus(IEnumerable<UIElement> list) {
			foreach(var element in list) {
				if(element is Button) {
					var button = (Button)element;
					string name = button.Name;
					if(string.IsNullOrEmpty(name)) {
						continue;
					}
					switch(name) {
						case "btConnect":
							return RadarUtils.GetResStr("hint_ConnectTo");
						case "btLoad":
							return RadarUtils.GetResStr("hint_LoadReport");
						case "btSave":
							return RadarUtils.GetResStr("hint_SaveReport");
						case "btCreateMeasure":
							// Returning null here ends the search at once, even if a later element
							// would have a hint.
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
				if(element is MenuItem) {
					// Any MenuItem in the list returns the export hint, with "..." filling the
					// resource string's {0} placeholder.
					return string.Format(RadarUtils.GetResStr("hint_ExportTo"), "...");
				}
			}
			return null;
		}
	}
}
