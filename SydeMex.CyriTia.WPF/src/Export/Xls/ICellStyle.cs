namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The format of one cell exported to XLS, as an OnGetXlsFormat handler may change it.
    /// </summary>
    public interface ICellStyle
    {
        /// <summary>
        /// Excel number format, such as "0.00" or "#0.00%"; null or empty means General.
        /// </summary>
        string NumberFormat { get; set; }

        bool WrapText { get; set; }
    }
}
