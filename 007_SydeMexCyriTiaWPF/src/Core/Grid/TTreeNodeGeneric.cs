using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A node of a tree of T values.</summary>
    public class TTreeNodeGeneric<T>
    {
        public TTreeNodeGeneric(TTreeNodeGeneric<T> AParent, T AValue)
        {
            Parent = AParent;
            Value = AValue;
            Children = new List<TTreeNodeGeneric<T>>();
            if (AParent != null) AParent.Children.Add(this);
        }

        public T Value { get; set; }
        public TTreeNodeGeneric<T> Parent { get; private set; }
        public List<TTreeNodeGeneric<T>> Children { get; private set; }
    }
}
