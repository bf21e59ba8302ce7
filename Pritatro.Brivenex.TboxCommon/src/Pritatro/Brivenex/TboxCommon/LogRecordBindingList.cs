using System.Collections.Generic;
using System.ComponentModel;
using Localization;

namespace Pritatro.Brivenex.TboxCommon
{
    // a BindingList<> subclass for use when displaying log records as binding source.
    // - since LogRecord is tightly bound to WinForms apps there doesn't seem to be a reason
    //   to make T to TMessage an interface instead of the concrete class.

    /// <summary>
    /// Defines the <see cref="LogRecordBindingList{T}" />.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class LogRecordBindingList<T> : SortableBindingList<T>
        where T : LogRecord
    {
        public LogRecordBindingList() { }

        public LogRecordBindingList(IList<T> list)
            : base(list) { }

        /// <summary>
        /// Swapping in the timestamp-aware comparer makes equal sort keys fall back to record time.
        /// </summary>
        protected override IComparer<T> CreateComparer(string propertyName, ListSortDirection dir)
        {
            return new LogRecordComparer<T>(propertyName, dir);
        }
    }
}
