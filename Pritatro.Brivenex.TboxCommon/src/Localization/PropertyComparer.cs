/*
 * Orders two objects by the value of one public property of T, found once by name through
 * reflection when the comparer is built; a descending direction simply negates each result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Localization
{
    /// <summary>
    /// Compares objects by the value of a named public property.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class PropertyComparer<T> : IComparer<T>
    {
        private PropertyInfo _property;

        private bool _isAscending;

        public PropertyComparer(string propertyName, ListSortDirection direction)
        {
            // The name must match a public property of T; otherwise this stays null and every
            // Compare call fails.
            _property = typeof(T).GetProperty(propertyName);
            _isAscending = direction == ListSortDirection.Ascending;
        }

        protected bool IsAscending
        {
            get { return _isAscending; }
        }

        public virtual int Compare(T obj1, T obj2)
        {
            object value1 = _property.GetValue(obj1, null);
            object value2 = _property.GetValue(obj2, null);

            int cmp;
            // Checks run in this order: IComparable, then equality (two nulls give 0), then null
            // before non-null, then ToString text. For example, null vs 5 is not IComparable and
            // not equal, and value1 is null, so the result is -1.
            if (value1 is IComparable)
                cmp = ((IComparable)value1).CompareTo(value2);
            else if (Equals(value1, value2))
                cmp = 0;
            else if (value1 == null)
                cmp = -1;
            else if (value2 == null)
                cmp = 1;
            else
                cmp = string.Compare(value1.ToString(), value2.ToString());

            if (!_isAscending)
                return -cmp;

            return cmp;
        }
    }
}
