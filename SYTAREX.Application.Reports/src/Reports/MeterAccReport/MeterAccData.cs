/*
 * Holds the meter accumulation report as an ADO.NET data set of two typed tables, whose columns,
 * primary keys and row construction come from the generic report table base. Each Add method
 * passes its arguments straight through as the new row's item array, so the argument order must
 * match the column order. Each Find method passes its key in primary-key order. No relation is
 * declared between the two tables here, so an AccData row is tied to its Entity row only through
 * matching EntityId and EntityType values.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.MeterAccReport
{
    /// <summary>
    /// Data of the meter accumulation report: one Entity row per meter, virtual meter, sensor or
    /// section, and one AccData row per entity and period.
    /// </summary>
    public class MeterAccData : DataSet
    {
        /// <summary>
        /// Auto-property initializers run before this body, so both tables already exist when they
        /// are added here, and adding them makes this data set their DataSet.
        /// </summary>
        public MeterAccData()
        {
            DataSetName = "MeterAccData";
            Tables.Add(AccData);
            Tables.Add(Entity);
        }

        public AccDataDataTable AccData { get; } = new AccDataDataTable();

        public EntityDataTable Entity { get; } = new EntityDataTable();

        public class AccDataDataTable : ReportDataTable<AccDataRow>
        {
            /// <summary>
            /// The key order EntityId, Time, EntityType is the order Find expects, and a second row
            /// with the same three values makes Rows.Add throw a ConstraintException, so one entity
            /// has at most one row per time.
            /// </summary>
            public AccDataDataTable() : base("AccData", b => new AccDataRow(b), "EntityId", "Time", "EntityType")
            {
            }

            /// <summary>
            /// The six values become the item array as given, so they must follow the row's
            /// property order; with entityId 7, quantityAccumulator 120.5 and quantity 3.5, the
            /// values land in columns 0, 2 and 3.
            /// </summary>
            public AccDataRow AddAccDataRow(int entityId, DateTime time, double quantityAccumulator, double quantity, string displayedTime, int entityType)
            {
                return AddRow(entityId, time, quantityAccumulator, quantity, displayedTime, entityType);
            }

            /// <summary>
            /// Returns null when no row has this key.
            /// </summary>
            public AccDataRow FindByEntityIdTimeEntityType(int entityId, DateTime time, int entityType)
            {
                return Find(entityId, time, entityType);
            }
        }

        public class AccDataRow : ReportDataRow
        {
            internal AccDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property reads and writes the column named like itself through
            /// CallerMemberName, so renaming a property breaks the lookup of its column; reading a
            /// column that holds DBNull throws.
            /// </summary>
            public int EntityId { get => Get<int>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
            public double QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double Quantity { get => Get<double>(); set => Set(value); }
            public string DisplayedTime { get => Get<string>(); set => Set(value); }
            public int EntityType { get => Get<int>(); set => Set(value); }

            /// <summary>
            /// The records summed into the row (meters and virtual meters); not a column.
            /// </summary>
            internal List<AccStatistic> Statistics { get; } = new List<AccStatistic>();
        }

        public class EntityDataTable : ReportDataTable<EntityRow>
        {
            /// <summary>
            /// Keyed by EntityType then Id, so the same Id can appear once under each entity type,
            /// for example Id 5 under two different types as two rows.
            /// </summary>
            public EntityDataTable() : base("Entity", b => new EntityRow(b), "EntityType", "Id")
            {
            }

            public EntityRow AddEntityRow(int id, string name, string description, int entityType, int mainLineId, string mainLine, int fieldUnitId, string fieldUnit, int domainId, string domain, int index)
            {
                return AddRow(id, name, description, entityType, mainLineId, mainLine, fieldUnitId, fieldUnit, domainId, domain, index);
            }

            /// <summary>
            /// The arguments follow key order; swapped arguments look up a different key and may
            /// return another row or null.
            /// </summary>
            public EntityRow FindByEntityTypeId(int entityType, int id)
            {
                return Find(entityType, id);
            }
        }

        public class EntityRow : ReportDataRow
        {
            internal EntityRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public int EntityType { get => Get<int>(); set => Set(value); }
            public int MainLineId { get => Get<int>(); set => Set(value); }
            public string MainLine { get => Get<string>(); set => Set(value); }
            public int FieldUnitId { get => Get<int>(); set => Set(value); }
            public string FieldUnit { get => Get<string>(); set => Set(value); }
            public int DomainId { get => Get<int>(); set => Set(value); }
            public string Domain { get => Get<string>(); set => Set(value); }
            public int Index { get => Get<int>(); set => Set(value); }
        }
    }
}
