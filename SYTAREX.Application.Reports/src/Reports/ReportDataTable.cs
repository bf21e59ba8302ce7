using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SYTAREX.Application.Reports.Reports
{
    /// <summary>
    /// Row of a report's typed data set: each public property declared by the row type is a column
    /// of the same name and type.
    /// </summary>
    public abstract class ReportDataRow : DataRow
    {
        protected ReportDataRow(DataRowBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Throws when the column holds no value.
        /// </summary>
        protected T Get<T>([CallerMemberName] string column = null)
        {
            return (T)this[column];
        }

        protected void Set(object value, [CallerMemberName] string column = null)
        {
            this[column] = value ?? DBNull.Value;
        }
    }

    /// <summary>
    /// Table of a report's typed data set, with one column per property of its row type and the
    /// given key columns.
    /// </summary>
    public abstract class ReportDataTable<TRow> : TypedTableBase<TRow> where TRow : ReportDataRow
    {
        private readonly Func<DataRowBuilder, TRow> createRow;

        protected ReportDataTable(string tableName, Func<DataRowBuilder, TRow> createRow, params string[] key)
        {
            TableName = tableName;
            this.createRow = createRow;
            foreach (PropertyInfo property in typeof(TRow).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            if (key.Length > 0)
                PrimaryKey = key.Select(k => Columns[k]).ToArray();
        }

        /// <summary>
        /// Adds a row with the values in column order.
        /// </summary>
        protected TRow AddRow(params object[] values)
        {
            TRow row = (TRow)NewRow();
            row.ItemArray = values;
            Rows.Add(row);
            return row;
        }

        protected TRow Find(params object[] key)
        {
            return (TRow)Rows.Find(key);
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return createRow(builder);
        }
    }
}
