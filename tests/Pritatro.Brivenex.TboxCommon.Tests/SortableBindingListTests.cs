/*
 * Tests sorting through the IBindingList interface. A private LogRecord subclass supplies the
 * rows, and the Sort helper looks up a PropertyDescriptor by column name and passes it to
 * ApplySort. One test checks plain sorts in both directions, the change notification and a list
 * that wraps an array. The other checks how LogRecordBindingList orders rows that tie on the
 * sorted column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace Pritatro.Brivenex.TboxCommon.Tests
{
    public class SortableBindingListTests
    {
        /// <summary>
        /// Minimal concrete LogRecord: the time and id go to the base, whose EventID the asserts
        /// read back as the id, and only User differs between rows.
        /// </summary>
        private sealed class Record : LogRecord
        {
            public Record(string user, DateTime time, uint id) : base(time, id) { User = user; }
            public override LogIcon Icon => default(LogIcon);
            public override string User { get; }
        }

        /// <summary>
        /// The column must name a public property of T exactly, since TypeDescriptor's string
        /// indexer yields null for an unknown name.
        /// </summary>
        private static void Sort<T>(IBindingList list, string column, ListSortDirection direction) =>
            list.ApplySort(TypeDescriptor.GetProperties(typeof(T))[column], direction);

        [Fact]
        public void SortsOnAColumnBothWaysAndResetsTheBoundView()
        {
            var t = new DateTime(2024, 5, 1);
            var list = new SortableBindingList<Record>(new List<Record> { new Record("carol", t, 3), new Record("alice", t, 1), new Record("bob", t, 2) });
            var changes = new List<ListChangedType>();
            list.ListChanged += (sender, e) => changes.Add(e.ListChangedType);

            Sort<Record>(list, "User", ListSortDirection.Ascending);
            Assert.Equal(new[] { "alice", "bob", "carol" }, list.Select(r => r.User));
            Assert.True(((IBindingList)list).IsSorted);
            // The sort raises exactly one ListChanged event, and it is a Reset, which tells a
            // bound view to reload every row.
            Assert.Equal(ListChangedType.Reset, Assert.Single(changes));

            Sort<Record>(list, "EventID", ListSortDirection.Descending);
            Assert.Equal(new uint[] { 3, 2, 1 }, list.Select(r => r.EventID));

            // Only a wrapped List<T> can be sorted in place; an array stays as it is.
            var fixedList = new SortableBindingList<Record>(new[] { new Record("b", t, 2), new Record("a", t, 1) });
            Sort<Record>(fixedList, "User", ListSortDirection.Ascending);
            Assert.Equal(new[] { "b", "a" }, fixedList.Select(r => r.User));
            Assert.False(((IBindingList)fixedList).IsSorted);
        }

        [Fact]
        public void LogRecordsEqualOnTheColumnFollowTheirTimestamps()
        {
            var t = new DateTime(2024, 5, 1, 8, 0, 0);
            var list = new LogRecordBindingList<Record>(new List<Record>
            {
                new Record("bob", t.AddMinutes(5), 1), new Record("alice", t.AddMinutes(9), 2), new Record("bob", t, 3)
            });

            // Two rows share a user and differ only in time, t+5 min (id 1) and t (id 3), so
            // ascending gives id 2, then 3, then 1, with the earlier time first in the tie.
            Sort<Record>(list, "User", ListSortDirection.Ascending);
            Assert.Equal(new uint[] { 2, 3, 1 }, list.Select(r => r.EventID));

            // Descending reverses the tie as well: the later record of the shared user, id 1,
            // leads, then 3, then the other user's 2.
            Sort<Record>(list, "User", ListSortDirection.Descending);
            Assert.Equal(new uint[] { 1, 3, 2 }, list.Select(r => r.EventID));
        }
    }
}
