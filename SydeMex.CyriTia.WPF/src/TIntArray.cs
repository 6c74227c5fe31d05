/*
 * Thin wrapper over List<int>; FindNearest's binary search assumes the values are in ascending
 * order, as Sort leaves them. List returns the same underlying list, so changes made through it
 * show here too.
 */
using System.Collections.Generic;
using System.Linq;

namespace SydeMex.CyriTia.WPF
{
    internal class TIntArray
    {
        private List<int> FIntArray;
        public List<int> List
        {
            get { return FIntArray; }
        }

        /// <summary>
        /// ACount only sets the initial capacity; Count starts at 0.
        /// </summary>
        public TIntArray(int ACount)
        {
            FIntArray = new List<int>(ACount);
        }

        internal void Add(int NewItems)
        {
            FIntArray.Add(NewItems);
        }

        public int this[int index]
        {
            get { return FIntArray[index]; }
            set { FIntArray[index] = value; }
        }

        public int Count
        {
            get { return FIntArray.Count; }
        }

        internal int Capacity
        {
            get { return FIntArray.Capacity; }
            set { FIntArray.Capacity = value; }
        }

        internal void Clear()
        {
            FIntArray.Clear();
        }

        /// <summary>
        /// Binary search for AVal: returns true with i at a matching index, otherwise false with i
        /// at the last element below AVal, or at 0 when AVal is below every element or the list is
        /// empty. Example: [10, 20, 30] with 25 gives i = 1 and false; with 40 it gives i = 2 and
        /// false.
        /// </summary>
        internal bool FindNearest(out int i, int AVal)
        {
            i = -1;
            int left = 0, right = FIntArray.Count - 1;
            int mid;

            if (right == -1)
            {
                i = 0;
                return false;
            }

            int val = FIntArray[right];
            if (FIntArray[right] <= AVal)
            {
                i = right;
                return (val == AVal);
            }

            if (FIntArray[left] == AVal)
            {
                i = left;
                return true;
            }

            while (right - 1 > left)
            {
                mid = (right + left) / 2;
                val = FIntArray[mid];
                if (val > AVal)
                    right = mid;
                else
                    left = mid;

                if (FIntArray[left] == AVal)
                {
                    i = left;
                    return true;
                }
            }

            i = left;
            return false;
        }

        /// <summary>
        /// Linear version: a match gives its first index and true; otherwise i is the first element
        /// greater than AVal, capped at the last index, and the result is false. For [10, 20, 30]
        /// with 25 this gives i = 2, not the 1 that FindNearest returns.
        /// </summary>
        internal bool FindNearestOLD_DO_NOT_USE(out int i, int AVal)
        {
            i = FIntArray.IndexOf(AVal);
            bool result = true;
            if (i == -1)
            {
                i = 0;
                if (FIntArray.Count > 0)
                    while (i < FIntArray.Count - 1)
                    {
                        if (FIntArray[i] > AVal)
                        {
                            break;
                        }
                        i += 1;
                    }
                result = false;
            }
            return result;
        }

        internal void Sort()
        {
            FIntArray.Sort();
        }

        internal void ForEach(System.Action<int> Act)
        {
            FIntArray.ForEach(Act);
        }

        public int[] ToArray()
        {
            return FIntArray.ToArray();
        }

        public int LastElement
        {
            get
            {
                // An empty list makes the index -1, and List throws ArgumentOutOfRangeException.
                return FIntArray[FIntArray.Count - 1];
            }
        }
    }
}
