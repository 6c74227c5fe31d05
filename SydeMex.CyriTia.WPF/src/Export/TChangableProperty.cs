/*
 * Tracks a committed value and a pending edit for one property of type T. An accepted assignment
 * stores the pending value, raises the changed flag and adds this object to the list shared
 * through TListPropertyes. Code holding it as IChanged reads the pending value, writes the
 * committed value and clears the flag.
 */
namespace SydeMex.CyriTia.WPF.Export
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;


    internal class TChangableProperty<T> : IChanged, IDisposable
    {
        private T FItem;
        private T FItemChanged;
        private bool FChanged;
        public TTweans<T> _Tweans;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool EqualsInner(T Item1, T Item2)
        {
            
            // When a _Tweans comparer is set, it replaces object.Equals entirely.
            if (_Tweans != null)
            
                return _Tweans(Item1, Item2);
            
            return object.Equals(Item1, Item2);

        }

        public T Item
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                if (!FChanged)
                  return FItem;
                return FItemChanged;
                 
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                                
                // Compares against the current Item, which is the pending value while changed. For
                // a value type T, FItem == null is always false, so only inequality counts; for a
                // reference type, a null committed value accepts even an equal assignment.
                if (!this.EqualsInner(value, Item) || FItem == null)
                {
                    FItemChanged = value;
                    FChanged = true;
                    // Runs on every accepted assignment, so setting different values twice adds
                    // this object twice.
                    _List.Add(this);
                }
            }

        }

        private List<IChanged> _List;
        

        bool IChanged.Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return FChanged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                FChanged = value;
                // Clearing the flag discards the pending edit by copying the committed value back,
                // so write DataReal first to keep both equal.
                if (!value)
                    FItemChanged = FItem;
            }
        }

        object IChanged.DataReal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                FItem = (T)value;
             }
        }

        object IChanged.DataTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                return this.FItemChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TChangableProperty(T AItem, TListPropertyes AList)
        {
            this.FItem = FItemChanged = AItem;
            this.FChanged = false;
            AList.Add(this);
            // Caches the shared list that the Item setter appends to.
            this._List = AList.ListChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetValues(T AValue)
        {
            FChanged = false;
            // Sets both values without touching the shared list, so nothing is recorded as
            // changed.
            this.FItem = this.FItemChanged = AValue;
        }
       
        #region IDisposable Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this._List = null;
            this._Tweans = null;

            // Only reference-type values are cleared, releasing the objects they point to.
            if (!typeof(T).IsValueType)
            {
                this.FItem = default(T);
                this.FItemChanged = default(T);
            }

        }

        #endregion
    }
}
