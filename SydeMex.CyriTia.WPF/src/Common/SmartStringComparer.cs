/*
 * Orders strings by walking both in step, comparing digit runs as whole numbers and other
 * characters one at a time.
 */
using System;
using System.Collections.Generic;

namespace SydeMex.CyriTia.WPF.Common
{
    /// <summary>
    /// Compares strings the way people read them: runs of digits by their number ("Item 2" before
    /// "Item 10"), the rest case-insensitively; null and empty come first.
    /// </summary>
    public class SmartStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Null and empty count as equal to each other.
            if (string.IsNullOrEmpty(x) || string.IsNullOrEmpty(y))
                return string.IsNullOrEmpty(x) ? (string.IsNullOrEmpty(y) ? 0 : -1) : 1;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped so that a longer run means a larger number: "9"
                    // against "10" gives lengths 1 and 2, so 9 comes first, while "007" and "7"
                    // tie and the walk goes on.
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    int c = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (c != 0) return c;
                }
                else
                {
                    int c = string.Compare(x, i, y, j, 1, StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0) return c;
                    i++; j++;
                }
            }
            // Once one string runs out, the one with characters left sorts after, so "Item" comes
            // before "Item 2".
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
