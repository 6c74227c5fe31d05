/*
 * Exports chart grids to HTML and to a bitmap, with an optional legend image. The image exporter
 * sizes one bitmap to hold the grid cells plus a legend strip to their right. It then draws each
 * cell at its cumulative row and column offset and draws the legend during the suffix step. The
 * HTML exporter can wrap the chart in a two-cell table and writes the legend as a PNG in a sibling
 * ".files" folder that an img tag references. TExportLegend supplies legend dimensions, while
 * T_Legend and TPDFLegent expose a legend image as a single cell sized by that image.
 */
using System.Collections.Generic;
using System;
using System.IO;



namespace SydeMex.CyriTia.WPF.Chart
{
		/// <summary>
		/// Legend glyph pinned at the origin (Left and Top are 0), whose size is taken from its
		/// bitmap.
		/// </summary>
		internal class TExportLegend : SydeMex.CyriTia.WPF.Chart.Export.TPTGlyphContainer
		{

			/// <summary>
			/// Bitmap that drives Width and Height; while it is null both report 0.
			/// </summary>
			private System.Drawing.Bitmap _Image;

			private TOLAPChart _Grid;

			private List<SydeMex.CyriTia.WPF.Export.TDrawDataAdvanced> _drawdatas;

			public System.Drawing.Image Image
			{
				get
				{
					return ((System.Drawing.Image)(this._Image));
				}
			}

			public TExportLegend(TOLAPGridGeneric AChartGrid, SydeMex.CyriTia.WPF.TExportOptions AOptions):base(AChartGrid)
			{
				this._drawdatas = new List<SydeMex.CyriTia.WPF.Export.TDrawDataAdvanced>();
				new SydeMex.CyriTia.WPF.Export.TDrawDataAdvanced((SydeMex.CyriTia.WPF.Export.ISettings)AOptions.ModificatorContainer);
			}

			private void DrawText(System.Drawing.Graphics g, SydeMex.CyriTia.WPF.Export.TDrawDataAdvanced drawdata)
			{
			}

			/// <summary>
			/// Shows a color, size or shape add-on only when the matching axis item is set, and a
			/// details add-on only when the details axis has entries; any other add-on type is
			/// hidden.
			/// </summary>
			private void CheckVisiblity(SydeMex.CyriTia.WPF.Chart.Export.TAddonPlaceBox c)
			{
				switch (c.AddonType)
				{
					case SydeMex.CyriTia.WPF.Chart.Export.TAddonType.Color:
						c.Visible = !((_Grid.AxesLayout.fColorAxisItem == null));
						break;
					case SydeMex.CyriTia.WPF.Chart.Export.TAddonType.Size:
						c.Visible = !((_Grid.AxesLayout.fSizeAxisItem == null));
						break;
					case SydeMex.CyriTia.WPF.Chart.Export.TAddonType.Shape:
						c.Visible = !((_Grid.AxesLayout.fShapeAxisItem == null));
						break;
					case SydeMex.CyriTia.WPF.Chart.Export.TAddonType.Details:
						c.Visible = _Grid.AxesLayout.fDetailsAxis.Count != 0;
						break;
					default:
						c.Visible = false;
						break;
				}
			}

			/// <summary>
			/// Size is read-only because it follows the bitmap; assigning it throws
			/// NotSupportedException.
			/// </summary>
			public override int Height
			{
				get
				{
					if ((this._Image != null))
					{
						return this._Image.Height;
					}
					else
					{
						return 0;
					}
				}
				set
				{
					throw new System.NotSupportedException();
				}
			}

			public override int Left
			{
				get
				{
					return 0;
				}
			}

			public override int Top
			{
				get
				{
					return 0;
				}
			}

			public override int Width
			{
				get
				{
					if ((this._Image != null))
					{
						return this._Image.Width;
					}
					else
					{
						return 0;
					}
				}
				set
				{
					throw new System.NotSupportedException();
				}
			}

			internal override void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle Clip)
			{
				base.Draw(g, Clip);
			}
		}

		/// <summary>
		/// HTML chart export whose legend wrapper and legend image depend on IsNeedLegend.
		/// </summary>
		internal class TExportToHTMLChart : TExportToHTMLBase
		{

			private TExportLegend legend;

			public TExportToHTMLChart(TOLAPGridGeneric AGrid, TOLAPExportBase OE):base(AGrid, OE)
			{
			}

			private bool IsNeedLegend
			{
				get
				{
					return false;
				}
			}

			internal override void ExportPrefix()
			{
				base.ExportPrefix();
			}

			internal override void ExportSuffix()
			{
				base.ExportSuffix();
			}

			internal override void ExportPage(SydeMex.CyriTia.WPF.TPage APage)
			{
				base.ExportPage(APage);
			}

			/// <summary>
			/// Opens an outer borderless table and its first cell so that the chart sits left of
			/// the legend.
			/// </summary>
			protected override void WriteContainTableStart()
			{
				if (IsNeedLegend)
				{
					base.WriteTextLine("<table border=\"0\" CELLSPACING=\"1\"  CELLPADDING=\"1\" >");
					base.WriteTextLine("<tr><td valign=\"top\">");
				}
			}

			/// <summary>
			/// Closes the chart's table, opens the second cell and writes the legend into it; this
			/// must run between the start and end steps.
			/// </summary>
			protected override void WriteContainTableCenter()
			{
				if (IsNeedLegend)
				{
					base.WriteCloseTag("table");
					base.WriteTextLine("</td><td valign=\"top\">");
					WriteLegend();
				}
			}

			protected override void WriteContainTableEnd()
			{
				if (IsNeedLegend)
				{
					base.WriteTextLine("</td></td></tr>");
				}
			}

			/// <summary>
			/// Writes nothing unless both ShowLegend and IsNeedLegend are true.
			/// </summary>
			internal void WriteLegend()
			{
				if (!this.OLAPExport.Options.ShowLegend)
				{
					return;
				}
				if (!IsNeedLegend)
				{
					return;
				}
				string legendfilename = string.Empty;
				if ((this.legend.Image != null))
				{
					// The file name minus its extension names the folder. For example,
					// "out/report.html" gives IndexOf 6, so the folder is "report.files" and the
					// image is saved to "out/report.files/legend.png".
					FileInfo fi = new FileInfo(this._FileName);
					int name_len = fi.Name.IndexOf(fi.Extension);
					string dirname = string.Format("{0}.files", fi.Name.Remove(name_len));
					if (!Directory.Exists((fi.DirectoryName + ("/" + dirname))))
					{
						Directory.CreateDirectory((fi.DirectoryName + ("/" + dirname)));
					}
					legendfilename = string.Format("{0}/legend.png", dirname);
					System.IO.FileStream fs = null;
					// FileMode.Create overwrites an existing legend.png, and the finally block
					// closes the stream even if Save throws.
					try
					{
						string savepath = (fi.DirectoryName + ("/" + legendfilename));
						fs = new System.IO.FileStream(savepath, FileMode.Create);
						this.legend.Image.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
					}
					finally
					{
						if ((fs != null))
						{
							fs.Close();
						}
					}
				}
				// The src is relative to the HTML file; when there is no image it stays empty and
				// the tag is still written.
				base.WriteTag("img", " ", string.Format("src=\"{0}\" ", legendfilename));
			}
		}

	/// <summary>
	/// Wraps a legend cell for paged export, with its size taken from the cell's image.
	/// </summary>
	internal class TPDFLegent : TCell<TOLAPChart>
	{
		/// <summary>
		/// The base gets no grid, row and column -1, and zero size; the real cell is stored
		/// afterward.
		/// </summary>
		public TPDFLegent(TOLAPChart AGrid, TExportBase AExportBase, ICell ACell)
			: base(null,AExportBase,ACell, -1, -1, 0, 0)
		{
			_Cell = ACell;
			View = new TCellView();
		}

		/// <summary>
		/// Requires the cell to implement IImagable, and returns 0 while it has no image; assigned
		/// values are ignored.
		/// </summary>
		public override int Width
		{
			get
			{
				if(((IImagable)_Cell).Image == null)
				{
					return 0;
				}
				return ((IImagable)_Cell).Image.Width;
			}
			set
			{
				
			}
		}
		
		/// <summary>
		/// Unlike Width, this returns 0 when the cell is not IImagable.
		/// </summary>
		public override int Height
		{
			get
			{
				IImagable a = _Cell as IImagable;
				if(a == null)
				{
					return 0;
				}
				if(a.Image == null)
				{
					return 0;
				}
				return ((IImagable)_Cell).Image.Height;
			}
				
			set
			{
				
			}

		}
	}

	/// <summary>
	/// Я легенда.
	/// </summary>
	internal class T_Legend : IImagable, ICell
	{
		/// <summary>
		/// Source of the Image property; while it is null, Image returns null.
		/// </summary>
		private TExportLegend _Legend;
		public T_Legend(TOLAPChart AGrid, SydeMex.CyriTia.WPF.TExportOptions AExportOptions)
		{
		}


		System.Drawing.Image IImagable.Image
		{
			get
			{
				if (_Legend == null)
					return null;
				return _Legend.Image;
			}
		}

		/// <summary>
		/// Placement is fixed as a single cell at row 0, column 0, spanning one row and one column.
		/// </summary>
		public int StartRow
		{
			get { return 0; }

		}

		public int StartColumn
		{
			get { return 0; }

		}

		public int RowSpan
		{
			get { return 1; }

		}

		public int ColSpan
		{
			get { return 1; }

		}

		public string Value
		{
			get { return string.Empty; }

		}

		public string Description
		{
			get { return string.Empty; }

		}

		/// <summary>
		/// This and the other throwing members must not be read for this cell.
		/// </summary>
		public System.Windows.HorizontalAlignment Alignment
		{
			get { throw new System.NotSupportedException(); }

		}

		/// <summary>
		/// The cell reports itself as a hierarchy cell and not a member cell, so ExportCell applies
		/// no indent to it.
		/// </summary>
		public SydeMex.CyriTia.WPF.Common.TCellType CellType
		{
			get { return SydeMex.CyriTia.WPF.Common.TCellType.HierarchyCell; }

		}

		public TCellSet CellSet
		{
			get { throw new System.NotSupportedException(); }

		}

		public List<TCubeAction> CubeActions
		{
			get { throw new System.NotSupportedException(); }

		}

		public int PagedStartRow
		{
			get { throw new System.NotSupportedException(); }

		}

		public int PagedStartColumn
		{
			get { throw new System.NotSupportedException(); }

		}

	}

	/// <summary>
	/// Описывает экспорт в изображение
	/// </summary>
		internal class TExportToImageChart : TExportToImageBase
		{
			/// <summary>
			/// Created only when ShowLegend is set, and dropped in ExportProcessing if its height
			/// is 0.
			/// </summary>
			private TExportLegend _Legend;

			/// <summary>
			/// Pixel width of the grid area, set in ExportProcessing; the legend is placed 2 pixels
			/// to its right.
			/// </summary>
			private int gridonlywidth;

			public TExportToImageChart(TOLAPGridGeneric AGrid, TOLAPExportBase OE):base(AGrid, OE)
			{
				if (OE.Options.ShowLegend)
				{
					_Legend = new TExportLegend(GetGrid, OE.Options);
				}
			}

			private TOLAPChart GetGrid
			{
				get
				{
					return ((TOLAPChart)(this.OLAPGrid));
				}
			}

			private void DrawLegend(System.Drawing.Graphics g)
			{

				if (_Legend == null)
				{
					return;
				}
				System.Drawing.Point p = System.Drawing.Point.Empty;
				p.X = (gridonlywidth + 2);
				p.Y = 2;

				g.DrawImage(_Legend.Image, p);
			}


			/// <summary>
			/// Must run before cells and the suffix are drawn, since it creates the bitmap and
			/// graphics and sets gridonlywidth. For example, a grid 300×200 with an 80×250 legend
			/// gives w = 301 + 84 = 385 and h = max(201, 254) = 254.
			/// </summary>
			internal override void ExportProcessing()
			{
				int w, h;
				w = this.Cells2Dim.FullWidth + 1;

				h = this.Cells2Dim.FullHeight + 1;

				gridonlywidth = w;
				if ((_Legend != null) && (_Legend.Height == 0))
				{
					_Legend = null;
				}

				if (_Legend != null)
				{
					w += this._Legend.Width + 4;
					h = Math.Max(h, (_Legend.Height + 4));
				}
				this._bitmap = new System.Drawing.Bitmap(w, h, this.OLAPExport.OptionsImage.PixelFormat);
				this.graphics = System.Drawing.Graphics.FromImage(this._bitmap);


			}

			internal override void ExportPrefix()
			{
				base.ExportPrefix();
			}


			/// <summary>
			/// The legend is drawn after the base suffix, so it lands on top of whatever that step
			/// draws.
			/// </summary>
			internal override void ExportSuffix()
			{
				base.ExportSuffix();
				DrawLegend(this.graphics);
			}

			/// <summary>
			/// Draws nothing for empty cells or cells without a view.
			/// </summary>
			internal override void ExportCell(TCell ACell)
			{
				TCellView cv = ACell.View;

				if (!ACell.Empty)
				{
					if (cv == null)
						return;

					// Positions come from cumulative row and column offsets, so cells need no
					// running position.
					ACell.Top = Cells2Dim.RowCumul[ACell.Row];
					ACell.Left = Cells2Dim.ColCumul[ACell.Col];
					System.Drawing.Rectangle Bounds = ACell.Bounds;

					// Text is inset 1 pixel on every side, while the background still uses the
					// full bounds.
					Bounds.Inflate(-1, -1);

					ICell c = ACell.Cell;

					// Member cells shift their text right by level times the indent size. For
					// example, level 3 with an indent size of 10 moves it 30 pixels and narrows it
					// by 30.
					if ((c != null) && c.CellType == SydeMex.CyriTia.WPF.Common.TCellType.MemberCell)
					{
						int firstindent, indentsize;
						firstindent = 0;
						indentsize = this.OLAPExport.OptionsImage.Indent;
						for (int i = 0; i < ((IMemberCell) (c)).Indent; i++)
							firstindent += indentsize;

						Bounds.X += firstindent;
						Bounds.Width -= firstindent;
					}

					IImagable Im = ACell.Cell as IImagable;
					// Image cells are drawn 1 pixel in from the corner and stretched to at least
					// their column width and row height. The return skips text drawing.
					if (Im != null && Im.Image != null)
					{
						System.Drawing.Rectangle rBounds = ACell.Bounds;
						rBounds.X += 1;
						rBounds.Y += 1;
						rBounds.Width = Im.Image.Width;
						rBounds.Height = Im.Image.Height;

						int w = Cells2Dim.ColWidths[ACell.Col];
						if (w > rBounds.Width) rBounds.Width = w;
						int h = Cells2Dim.RowHeights[ACell.Row];
						if (h > rBounds.Height) rBounds.Height = h;

						this.DrawBackGround(cv, this.graphics, ACell.Bounds);
						this.graphics.DrawImage(Im.Image, rBounds);
						return;
					}

					this.DrawBackGround(cv, this.graphics, ACell.Bounds);
					this.DrawText(this.graphics, ACell.Text, cv.Font, cv.ForeColor,
								Bounds, cv.StringFormat);

				}
			}


		}
}
