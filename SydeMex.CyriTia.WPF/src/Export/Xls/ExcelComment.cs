namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// A note attached to a cell.
    /// </summary>
    internal class ExcelComment
    {
    }
}
