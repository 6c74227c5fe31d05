using System;

namespace SydeMex.CyriTia.WPF.Chart
{
#if RELEASE
    [System.Diagnostics.DebuggerStepThrough()]
#endif     
    // Именно для класса
    internal class TPropertyForClass<T> where T :class
    {
        T[] _Values;
        public T ValueLast
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _Values[1];
            }
        }
        public T Value
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _Values[0];
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if ((value != null && !value.Equals(_Values[0])) ||
                    (value == null && !(_Values[0]==null)))
                {
                    _Values[1] = _Values[0];
                    _Values[0] = value;
                    if (OnChanged != null)
                        OnChanged(this, EventArgs.Empty);
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TPropertyForClass()
        {
            _Values = new T[2] { null, null };
        }
        public event System.EventHandler OnChanged;
    }
}
