namespace SydeMex.CyriTia.WPF.Desktop
{
    /// <summary>
    /// Raised when the engine's table, memo or index files are not in the form it wrote them.
    /// </summary>
    public class InternalDataSetException : OlapCubeException
    {
        public InternalDataSetException(string message)
            : base(message)
        {
        }
    }
}
