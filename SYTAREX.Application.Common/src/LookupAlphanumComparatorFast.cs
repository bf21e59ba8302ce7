/*
 * Sorts lookup items by Name using AlphanumComparatorFast.CompareStrings. One comparer handles the
 * concrete LookupData and a generic one handles any ILookupData.
 */
using System.Collections.Generic;
using SYTAREX.Common;

namespace SYTAREX.Application
{
    public class LookupAlphanumComparatorFast : IComparer<LookupData>
    {
        public int Compare(LookupData x, LookupData y)
        {
            // A null on either side is reported as equal to the other item, so nulls are given no
            // order relative to anything.
            if (x == null)
            {
                return 0;
            }

            if (y == null)
            {
                return 0;
            }

            string s1 = x.Name;
            string s2 = y.Name;

            return AlphanumComparatorFast.CompareStrings(s1, s2);
        }
    }

    public class ILookupAlphanumComparatorFast<T> : IComparer<T> where T : ILookupData
    {
        public int Compare(T x, T y)
        {
            // Uses the same null rule as LookupAlphanumComparatorFast.
            if (x == null)
            {
                return 0;
            }

            if (y == null)
            {
                return 0;
            }

            string s1 = x.Name;
            string s2 = y.Name;

            return AlphanumComparatorFast.CompareStrings(s1, s2);
        }
    }

}
