/*
 * A DataSet with a single table, Elements, whose rows are keyed by the pair (Type, Id) and carry a
 * long LastChange stamp. The constructor builds the table and registers it. ElementsDataTable
 * defines the columns and the composite key. Its two overrides make the table create ElementsRow
 * objects, so NewRow and Rows.Find hand back the typed row.
 */
using System;
using System.Data;

namespace ElreLio.Models
{
    /// <summary>
    /// The typed DataSet RealTimeData keeps its change marks in: one row per (entity type, id) with
    /// the time stamp of its last change.
    /// </summary>
    public class RealTime : DataSet
    {
        public RealTime()
        {
            DataSetName = "RealTime";
            Elements = new ElementsDataTable();
            Tables.Add(Elements);
        }

        public ElementsDataTable Elements { get; private set; }

        public class ElementsDataTable : TypedTableBase<ElementsRow>
        {
            public ElementsDataTable()
            {
                TableName = "Elements";
                var id = Columns.Add("Id", typeof(int));
                Columns.Add("LastChange", typeof(long));
                var type = Columns.Add("Type", typeof(int));
                // Type comes first in the key, so Rows.Find needs its values in the order (type,
                // id), as FindByTypeId passes them. Adding a second row with the same pair throws
                // a ConstraintException.
                PrimaryKey = new[] { type, id };
            }

            public ElementsRow FindByTypeId(int type, int id)
            {
                // Rows.Find returns null when no row has this pair, and the cast lets that null
                // through.
                return (ElementsRow)Rows.Find(new object[] { type, id });
            }

            public ElementsRow AddElementsRow(int id, long lastChange, int type)
            {
                var row = (ElementsRow)NewRow();
                row.Id = id;
                row.LastChange = lastChange;
                row.Type = type;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(ElementsRow);
            }

            /// <summary>
            /// Without this override, NewRow would build a plain DataRow and every cast to
            /// ElementsRow would throw.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ElementsRow(builder);
            }
        }

        public class ElementsRow : DataRow
        {
            internal ElementsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id
            {
                get { return (int)this["Id"]; }
                set { this["Id"] = value; }
            }

            public long LastChange
            {
                // LastChange is not part of the key, so a row made by NewRow and added without it
                // holds DBNull, and this cast throws InvalidCastException.
                get { return (long)this["LastChange"]; }
                set { this["LastChange"] = value; }
            }

            public int Type
            {
                get { return (int)this["Type"]; }
                set { this["Type"] = value; }
            }
        }
    }
}
