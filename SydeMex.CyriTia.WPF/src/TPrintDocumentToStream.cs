using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// Класс для печати крос таблицы, или последовательного вывода в стримы.
	/// </summary>
	public sealed class TOLAPPrint : TOLAPDialogExportSettings
	{
		/// <summary>
		/// Создает новый экземпляр класса TOLAPPrint
		/// </summary>
		/// <param name="AOLAPExport">Объект, содержащий данные для печати</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TOLAPPrint(TOLAPExportBase AOLAPExport)
			: base(AOLAPExport, true)
		{
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal TOLAPPrint(TOLAPExportBase AOLAPExport, int ACurrentPage, int ACountPage)
			: base(AOLAPExport, true, ACurrentPage, ACountPage)
		{
		}

		/// <summary>
        /// Конвертирует данные в поток с заданным типом данных и разрешением
		/// </summary>
		/// <param name="AConvertType">Тип данных результата</param>
		/// <param name="APrintResolution">Разрешение в точках на дюйм</param>
		/// <returns>массив потоков с данными</returns>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        public System.IO.MemoryStream[] ToStreams(TConvertType AConvertType, TPrintResolution APrintResolution)
		{
			// SetPrintToFile(true) comes before Print() so the run fills the Streams returned
			// below.
			SetPrintToFile(true);
			TPrintDocumentToStream apd = (this.Document as TPrintDocumentToStream);
			// The caller's unit is saved and put back after Print(), so switching to millimetres
			// for the run leaves the caller's options as they were.
			TMeasureUnits units = OLAPExport.Options.Unit;
            OLAPExport.Options.Unit = TMeasureUnits.muMM;
			// The convert type is set on both the export and the document so the layout and the
			// rendering use the same output format.
			OLAPExport.ConvertType = AConvertType;
			apd.DefaultPageSettings.PrinterSettings.PrinterName = string.Empty;
			apd.ConvertType = AConvertType;
			apd.Resolution = APrintResolution;
			apd.Print();
			OLAPExport.Options.Unit = units;
			// These are the streams that Print() filled during this call.
			return apd.Streams;
		}

		/// <summary>
        /// Конвертирует данные в поток с заданным типом данных и разрешением
		/// </summary>
		/// <param name="AConvertType">Тип данных результата</param>
		/// <returns>массив потоков с данными</returns>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        public System.IO.MemoryStream[] ToStreams(TConvertType AConvertType)
		{	
		  // Uses 72 DPI when no resolution is given.
		  return ToStreams(AConvertType,TPrintResolution.pr72);
		}

		/// <summary>
		/// Конвертирует данные в поток в формате GIF с разрешением 72 DPI
		/// </summary>
		/// <returns>массив потоков с данными</returns>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        public System.IO.MemoryStream[] ToStreams()
		{
			// Uses GIF at 72 DPI when neither format nor resolution is given.
			return ToStreams(TConvertType.ctGIF,TPrintResolution.pr72);
		}

		/// <summary>
		/// Генерирует окно диалога для выбора настроек и экспортирует данные
		/// </summary>
		/// <param name="olapExport">Объект содержащий данные для печати</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void Show(TOLAPExportBase olapExport)
		{
			// Opens a modal settings dialog, which then exports the data.
			TOLAPPrint pt = new TOLAPPrint(olapExport);
			pt.ShowDialog();
		}
	}


	/// <summary>
	/// Panel that paints itself with double buffering, so page previews redraw without flicker.
	/// </summary>
	internal class TPagePanel : Panel
	{
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TPagePanel()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}
	}

    /// <summary>
    /// Carries no data. It is raised when the outermost EndUpdate of a glyph brings its update
    /// count back to zero.
    /// </summary>
    internal class TEventGlyphChangedArgs
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TEventGlyphChangedArgs()
		{
		}
    }

    /// <summary>
    /// Доступ к ячейке при редактировании перед экспортом
    /// </summary>
    public class TEventExportCellArgs
    {
        /// <summary>
        /// Every setter below compares before it writes, so assigning the value a cell already has
        /// leaves Modify false.
        /// </summary>
        private TCellView _CellView;
        private ICell _Cell;
        private bool _Modify;
        private TConvertType _ConvertType;
        /// <summary>
        /// Ссылка на объект, представляющая ячейку
        /// </summary>
        public ICell Cell
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _Cell; }
        }

        /// <summary>
        /// True once any setter has actually changed the cell view.
        /// </summary>
        internal bool Modify
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _Modify; }
        }

        /// <summary>
        /// Тип экспорта
        /// </summary>
        public TConvertType ConvertType
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _ConvertType; }
        }

        /// <summary>
        /// Создает новый экземпляр класса TEventExportCellArgs
        /// </summary>
        /// <param name="ACellView">Похожий на экспортируемый объект</param>
        /// <param name="ACell">Экспортируемая ячейка</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [Obsolete]
        public TEventExportCellArgs(TCellView ACellView, ICell ACell)
        {
            _CellView = ACellView;
            _Cell = ACell;
            _Modify = false;
            // The obsolete constructor leaves ConvertType null, so handlers must not rely on it
            // when this constructor is used.
            _ConvertType = null;
        }

        /// <summary>
        /// Создает новый экземпляр класса TEventExportCellArgs
        /// </summary>
        /// <param name="ACellView">Похожий на экспортируемый объект</param>
        /// <param name="ACell">Экспортируемая ячейка</param>
        /// <param name="AConvertType">Тип экспорта</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal TEventExportCellArgs(TCellView ACellView, ICell ACell, TConvertType AConvertType)
        {
            _CellView = ACellView;
            _Cell = ACell;
            _Modify = false;
            _ConvertType = AConvertType;
        }

        /// <summary>
        /// Цвет фона текстового блока
        /// </summary>
        public Color BackColor
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.Background; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                if (_CellView.Background != value)
                {
                    _Modify = true;
                    _CellView.Background = value;
                }
            }
        }

        /// <summary>
        /// Цвет текста блока
        /// </summary>
        public Color ForeColor
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.ForeColor; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                if (_CellView.ForeColor != value)
                {
                    _Modify = true;
                    _CellView.ForeColor = value;
                }
            }
        }

        /// <summary>
        /// Шрифт текста
        /// </summary>
        public Font Font
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.Font; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // Font has no == operator of its own, so this compares references. A new Font with
                // the same properties still counts as a change.
                if (_CellView.Font != value)
                {
                    _Modify = true;
                    _CellView.Font = value;
                }
            }
        }

        /// <summary>
        /// Выравнивание текста
        /// </summary>
        public StringAlignment AlignText
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.AlignText; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                if (_CellView.AlignText != value)
                {
                    _Modify = true;
                    _CellView.AlignText = value;
                }
            }
        }

        /// <summary>
        /// Расположение текста в ячейке по вертикали
        /// </summary>
        public StringAlignment AlingLine
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.AlignLine; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                if (_CellView.AlignLine != value)
                {
                    _Modify = true;
                    _CellView.AlignLine = value;
                }
            }
        }

        /// <summary>
        /// Текст ячейки
        /// </summary>
        public string Text
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.Text; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // String != compares by value, so setting equal text does not mark the cell as
                // modified.
                if (_CellView.Text != value)
                {
                    _Modify = true;
                    _CellView.Text = value;
                }
            }
        }
    }

    /// <summary>
	/// Доступ к ячейке при вычислении предпочтительной ширины
	/// </summary>
    public class TEventGetPreferredWidthArgs
    {
        /// <summary>
        /// The width a caller sees is text width plus a minimum made of indent and padding. Only
        /// the text part is stored.
        /// </summary>
        private int _Width;
        private int _MinWidth;
        private ICell _Cell;
        private TCell _ExpCell;
        private TCellView _CellView;
        /// <summary>
        /// Ссылка на объект, представляющая ячейку
        /// </summary>
        public ICell Cell
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _Cell; }
        }

        /// <summary>
        /// Создает новый экземпляр класса TEventGetPreferredWidthArgs
        /// </summary>
        /// <param name="AExpCell">Экспортируемая ячейка</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal TEventGetPreferredWidthArgs(TCell AExpCell)
        {
            _ExpCell = AExpCell;
            _Cell = _ExpCell.Cell;
            _CellView = _ExpCell.View;
            // Example: an indent of 10 gives a minimum of 14, and a text width of 50 then gives a
            // Width of 64.
            _MinWidth = _ExpCell.IndentVal + 4;
            _Width = _ExpCell.BestWidthText + _MinWidth;
        }

        /// <summary>
        /// Шрифт
        /// </summary>
        public Font Font
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.Font; }
        }

        /// <summary>
        /// Выравнивание текста по горизонтали
        /// </summary>
        public StringAlignment AlignText
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.AlignText; }
        }

        /// <summary>
        /// Выравнивание текста по вертикали
        /// </summary>
        public StringAlignment AlingLine
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.AlignLine; }
        }

        /// <summary>
        /// Текст ячейки
        /// </summary>
        public string Text
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.Text; }
        }

        /// <summary>
        /// Минимальная ширина ячейки
        /// </summary>
        public int MinimumWidth
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _MinWidth; }
        }

        /// <summary>
        /// Ширина ячейки
        /// </summary>
        public int Width
        {
            // Computed from BestWidthText on every read, so a value set here is read back at once.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _ExpCell.BestWidthText + _MinWidth; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                // Widths below the minimum are rejected. Setting 80 with a minimum of 14 stores 66
                // as the text width.
                if (value < _MinWidth)
                    throw new ArgumentOutOfRangeException("Cell width must be more than " + _MinWidth);
                _ExpCell.BestWidthText = value - _MinWidth;
            }
        }
    }

	/// <summary>
    /// Доступ к ячейке при конвертации в формат Excel
	/// </summary>
	public class TEventGetXlsFormatArgs
	{
		/// <summary>
		/// Gives access to one exported spreadsheet cell, its value and its number format.
		/// </summary>
		private CellStyle _CellStyle;
		private ICell _Cell;
		private TCell _CellView;
		private ExcelCell _ec;

		/// <summary>
		/// Ссылка на объект, представляющая ячейку
		/// </summary>
		public ICell Cell
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _Cell; }
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal TEventGetXlsFormatArgs(TCell ACell, CellStyle ACellStyle, ExcelCell ec)
		{
			_CellView = ACell;
			_Cell = _CellView.Cell;
			_CellStyle = ACellStyle;
			_ec = ec;
		}

		/// <summary>
		/// Значение
		/// </summary>
		public object Value
		{
            // Writes straight into the spreadsheet cell, so a value set here is what gets
            // exported.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _ec.Value; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { _ec.Value = value; }
		}

        /// <summary>
        /// Стиль
        /// </summary>
        public ICellStyle CellStyle
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellStyle; }
        }

		/// <summary>
		/// Текст
		/// </summary>
		public string Text
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return _CellView.Text; }
		}

		/// <summary>
		/// Формат для представления числа
		/// </summary>
		public string Format
		{
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return _CellStyle.NumberFormat;
            }
            // Changes the NumberFormat of the CellStyle object passed to the constructor.
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { _CellStyle.NumberFormat = value; }
		}
	}
}
