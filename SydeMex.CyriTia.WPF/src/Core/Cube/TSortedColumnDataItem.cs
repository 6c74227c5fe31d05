using System;
using System.Collections;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// One value of a column with the row it came from; lists of these sort by value.
    /// </summary>
    public class TSortedColumnDataItem : IComparable<TSortedColumnDataItem>
    {
        internal object fValue;
        internal int fRowIndex;
        internal uint fRowAddress;

        internal TSortedColumnDataItem(object Value, int RowIndex, uint RowAddress)
        {
            fValue = Value;
            fRowIndex = RowIndex;
            fRowAddress = RowAddress;
        }

        /// <summary>
        /// Values of one type compare by their own order; values of different types by their
        /// text. Equal values keep row order.
        /// </summary>
        public int CompareTo(TSortedColumnDataItem other)
        {
            int result = (fValue.GetType() == other.fValue.GetType())
                ? Comparer.Default.Compare(fValue, other.fValue)
                : string.CompareOrdinal(fValue.ToString(), other.fValue.ToString());
            return result != 0 ? result : fRowIndex.CompareTo(other.fRowIndex);
        }
    }
}
