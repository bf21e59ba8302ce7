/*
 * Adds sorting to BindingList by filling in its core sort hooks. ApplySortCore sorts the wrapped
 * list in place with a comparer from CreateComparer, records the property and direction for the
 * Core getters, and raises a Reset so bound controls redraw. Subclasses change the ordering by
 * overriding CreateComparer, as LogRecordBindingList does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Localization;

namespace Pritatro.Brivenex.TboxCommon
{
    // a BindingList<> subclass with built-in sorting.

    /// <summary>
    /// Defines the <see cref="SortableBindingList{T}" />.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSortedCore;

        private ListSortDirection _sortDirectionCore;

        private PropertyDescriptor _sortPropertyCore;

        public SortableBindingList() { }

        public SortableBindingList(IList<T> list)
            : base(list) { }

        protected override void ApplySortCore(
            PropertyDescriptor prop, ListSortDirection direction)
        {
            // Sorting works only when the wrapped storage is a List<T>; any other IList leaves the
            // items untouched and the list reported unsorted.
            List<T> itemsList = Items as List<T>;
            if (itemsList != null)
            {
                // List.Sort is not stable, so rows with equal keys may swap places; a subclass
                // comparer can break such ties.
                itemsList.Sort(CreateComparer(prop.Name, direction));
                _isSortedCore = true;
                _sortDirectionCore = direction;
                _sortPropertyCore = prop;
            }
            else
                _isSortedCore = false;

            // Raised even when no sort happened; Reset with index -1 tells bound views to reread
            // the whole list.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// A new comparer, and so a new property lookup, is made for every sort request.
        /// </summary>
        protected virtual IComparer<T> CreateComparer(string propertyName, ListSortDirection dir)
        {
            return new PropertyComparer<T>(propertyName, dir);
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSortedCore; }
        }

        /// <summary>
        /// Only the sort state is cleared; the items keep their last sorted order.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _isSortedCore = false;
            _sortPropertyCore = null;
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirectionCore; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortPropertyCore; }
        }
    }
}
