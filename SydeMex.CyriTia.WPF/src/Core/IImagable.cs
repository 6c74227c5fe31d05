namespace SydeMex.CyriTia.WPF
{
    /// <summary>A cell that exports as an image.</summary>
    public interface IImagable
    {
        System.Drawing.Image Image { get; }
    }
}
