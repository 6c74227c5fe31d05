namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// An XML wrapper that rebuilds the value it was made from.
    /// </summary>
    public interface IxmlGetBack
    {
        object GetBack();
    }
}
