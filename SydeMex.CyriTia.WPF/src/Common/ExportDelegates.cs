/*
 * Declares four event handler signatures: exporting a cell, getting a preferred width, getting an
 * XLS format, and a glyph change.
 */
namespace SydeMex.CyriTia.WPF
{
    public delegate void TEventExportCell(object sender, TEventExportCellArgs e);

    public delegate void TEventGetPreferredWidth(object sender, TEventGetPreferredWidthArgs e);

    public delegate void TEventGetXlsFormat(object sender, TEventGetXlsFormatArgs e);

    internal delegate void TEventGlyphChanged(object sender, TEventGlyphChangedArgs e);
}
