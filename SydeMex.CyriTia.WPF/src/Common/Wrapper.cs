namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>A box around a value, so that a value type can be changed where it is stored.</summary>
    public class Wrapper<T>
    {
        public T Value { get; set; }

        public Wrapper(T value)
        {
            Value = value;
        }
    }
}
