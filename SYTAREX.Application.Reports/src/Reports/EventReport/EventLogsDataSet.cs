/*
 * Holds the rows behind the event reports in five tables: one event log table and four lookup
 * tables for field units, domains, main lines and event types. Each event log row stores only the
 * ids of the lookup rows it refers to, and those rows are read back through each lookup table's
 * FindById. Every table passes its name, a row factory and its key column names to
 * ReportDataTable, and its typed Add method forwards the values to AddRow. The four lookup tables
 * use a single Id key, while the event log table is given no key columns and has no Find method.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.EventReport
{
    /// <summary>
    /// Data of the event reports: the event log rows, with the field units, domains, main lines and
    /// event types they refer to.
    /// </summary>
    public class EventLogsDataSet : DataSet
    {
        public EventLogsDataSet()
        {
            DataSetName = "EventLogsDataSet";
            // Auto-property initializers run before the constructor body, so each table already
            // exists when it is added here. The order of these calls sets the order of the tables
            // in the Tables collection.
            Tables.Add(EventLogs);
            Tables.Add(FieldUnits);
            Tables.Add(Domains);
            Tables.Add(MainLines);
            Tables.Add(EventTypes);
        }

        public EventLogsDataTable EventLogs { get; } = new EventLogsDataTable();

        public FieldUnitsDataTable FieldUnits { get; } = new FieldUnitsDataTable();

        public DomainsDataTable Domains { get; } = new DomainsDataTable();

        public MainLinesDataTable MainLines { get; } = new MainLinesDataTable();

        public EventTypesDataTable EventTypes { get; } = new EventTypesDataTable();

        public class EventLogsDataTable : ReportDataTable<EventLogsRow>
        {
            /// <summary>
            /// No key column names follow the row factory, unlike the four lookup tables, which is
            /// why this table offers no FindBy method.
            /// </summary>
            public EventLogsDataTable() : base("EventLogs", b => new EventLogsRow(b))
            {
            }

            /// <summary>
            /// Takes the lookup rows rather than their ids. A null row passes null in place of its
            /// id instead of throwing, so an event with no field unit, main line, domain or event
            /// type can still be added. The argument order matches the property order of
            /// EventLogsRow, so a new column has to go in at the same position in both.
            /// </summary>
            public EventLogsRow AddEventLogsRow(DateTime logTime, DateTime startTime, DateTime ackTime, string text, bool alarm, bool failure, bool userAction, FieldUnitsRow fieldUnit, string detailedData, MainLinesRow mainLine, DomainsRow domain, EventTypesRow eventType, int elementType, int elementId, bool repeated, int repeatCount, string controllerName)
            {
                return AddRow(logTime, startTime, ackTime, text, alarm, failure, userAction, fieldUnit?.Id, detailedData, mainLine?.Id, domain?.Id, eventType?.Id, elementType, elementId, repeated, repeatCount, controllerName);
            }
        }

        /// <summary>
        /// FieldUnitId, MainLineId, DomainId and EventTypeId hold the Id values of rows in the
        /// other tables of this DataSet. For example, a FieldUnitId of 3 is resolved with
        /// FieldUnits.FindById(3).
        /// </summary>
        public class EventLogsRow : ReportDataRow
        {
            internal EventLogsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime LogTime { get => Get<DateTime>(); set => Set(value); }
            public DateTime StartTime { get => Get<DateTime>(); set => Set(value); }
            public DateTime AckTime { get => Get<DateTime>(); set => Set(value); }
            public string Text { get => Get<string>(); set => Set(value); }
            public bool Alarm { get => Get<bool>(); set => Set(value); }
            public bool Failure { get => Get<bool>(); set => Set(value); }
            public bool UserAction { get => Get<bool>(); set => Set(value); }
            public int FieldUnitId { get => Get<int>(); set => Set(value); }
            public string DetailedData { get => Get<string>(); set => Set(value); }
            public int MainLineId { get => Get<int>(); set => Set(value); }
            public int DomainId { get => Get<int>(); set => Set(value); }
            public int EventTypeId { get => Get<int>(); set => Set(value); }
            public int ElementType { get => Get<int>(); set => Set(value); }
            public int ElementId { get => Get<int>(); set => Set(value); }
            public bool Repeated { get => Get<bool>(); set => Set(value); }
            public int RepeatCount { get => Get<int>(); set => Set(value); }
            public string ControllerName { get => Get<string>(); set => Set(value); }
        }

        public class FieldUnitsDataTable : ReportDataTable<FieldUnitsRow>
        {
            /// <summary>
            /// The trailing "Id" names the key column, and FindById passes its single value to Find
            /// in that position.
            /// </summary>
            public FieldUnitsDataTable() : base("FieldUnits", b => new FieldUnitsRow(b), "Id")
            {
            }

            /// <summary>
            /// The arguments go to AddRow in the order of the FieldUnitsRow properties: id, name,
            /// then description.
            /// </summary>
            public FieldUnitsRow AddFieldUnitsRow(int id, string name, string description)
            {
                return AddRow(id, name, description);
            }

            public FieldUnitsRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class FieldUnitsRow : ReportDataRow
        {
            internal FieldUnitsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public class DomainsDataTable : ReportDataTable<DomainsRow>
        {
            public DomainsDataTable() : base("Domains", b => new DomainsRow(b), "Id")
            {
            }

            /// <summary>
            /// Takes the same three values in the same order as the field unit and main line
            /// tables.
            /// </summary>
            public DomainsRow AddDomainsRow(int id, string name, string description)
            {
                return AddRow(id, name, description);
            }

            public DomainsRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class DomainsRow : ReportDataRow
        {
            internal DomainsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public class MainLinesDataTable : ReportDataTable<MainLinesRow>
        {
            /// <summary>
            /// Keyed by Id like the other lookup tables. MainLineId values in the event log rows
            /// are resolved here.
            /// </summary>
            public MainLinesDataTable() : base("MainLines", b => new MainLinesRow(b), "Id")
            {
            }

            public MainLinesRow AddMainLinesRow(int id, string name, string description)
            {
                return AddRow(id, name, description);
            }

            public MainLinesRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class MainLinesRow : ReportDataRow
        {
            internal MainLinesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public class EventTypesDataTable : ReportDataTable<EventTypesRow>
        {
            public EventTypesDataTable() : base("EventTypes", b => new EventTypesRow(b), "Id")
            {
            }

            /// <summary>
            /// Unlike the other lookup tables, event types carry only an id and a name, so this
            /// method takes two values.
            /// </summary>
            public EventTypesRow AddEventTypesRow(int id, string name)
            {
                return AddRow(id, name);
            }

            /// <summary>
            /// Resolves the EventTypeId stored in an event log row back to its row.
            /// </summary>
            public EventTypesRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class EventTypesRow : ReportDataRow
        {
            internal EventTypesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
        }
    }
}
