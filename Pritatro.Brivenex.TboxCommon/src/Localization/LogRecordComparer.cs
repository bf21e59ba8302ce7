using System;
using System.ComponentModel;
using Pritatro.Brivenex.TboxCommon;

namespace Localization
{
    // timetamp-aware comparer
    internal sealed class LogRecordComparer<T> : PropertyComparer<T>
        where T : LogRecord
    {
        public LogRecordComparer(string propertyName, ListSortDirection direction)
            : base(propertyName, direction)
        { }

        public override int Compare(T obj1, T obj2)
        {
            // compare using base-class
            int cmp = base.Compare(obj1, obj2);

            // if base class returned no difference
            // then use exact timestamp to resolve the
            // order of the two items.
            if (cmp == 0)
            {
                DateTime dt1 = obj1.DateTime;
                cmp = dt1.CompareTo(obj2.DateTime);
                if (!IsAscending)
                    cmp = -cmp;
            }
            return cmp;
        }
    }
}
