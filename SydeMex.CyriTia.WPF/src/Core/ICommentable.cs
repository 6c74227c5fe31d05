namespace SydeMex.CyriTia.WPF
{
    /// <summary>A cell that keeps a comment.</summary>
    public interface ICommentable
    {
        string Comment { get; set; }
    }
}
