namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>A changeable pair of values of one type (for example a range: minimum and maximum).</summary>
    public class Dual<T>
    {
        public T Item1 { get; set; }

        public T Item2 { get; set; }

        public Dual(T item1, T item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
