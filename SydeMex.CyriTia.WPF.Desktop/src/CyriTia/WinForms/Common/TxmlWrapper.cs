/*
 * Abstract generic base whose typed GetBack result is also returned by the untyped
 * IxmlGetBack.GetBack, boxed as object for value types.
 */
using System.Windows.Forms;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WinForms;


namespace SydeMex.CyriTia.WinForms.Common
{
    public abstract class TxmlWrapper<T> : IxmlGetBack
    {
        public TxmlWrapper()
        {
        }

        public TxmlWrapper(T AData)
        {
        }

        public abstract T GetBack();

        object IxmlGetBack.GetBack()
        {
            return GetBack();
        }
    }
}
