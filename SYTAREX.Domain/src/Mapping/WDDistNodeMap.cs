// ReSharper disable ArrangeThisQualifier
// ReSharper disable DoNotCallOverridableMethodsInConstructor
namespace SYTAREX.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Configures how Entity Framework 6 stores WDDistNode: Id as the key, the WDDistNodes table,
    /// one explicitly named column per persisted property, three properties kept out of the model,
    /// and a required link to WDWaterSource through WDWaterSourceId. EF runs the constructor once
    /// while building the model for a context that registers this map. The rules here then apply to
    /// every query and save of that entity type. Each column name equals its property name, so the
    /// strings only matter when a property is renamed: the string keeps the old column unless it is
    /// edited too.
    /// </summary>
    public class WDDistNodeMap : EntityTypeConfiguration<WDDistNode>
    {
        /// <summary>
        /// All rules are set in the constructor because EF only reads them while it builds the
        /// model. That includes the relationship at the end, which makes every node need an
        /// existing water source. Under EF6's default conventions, a required one-to-many link also
        /// deletes nodes when their water source is deleted.
        /// </summary>
        public WDDistNodeMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WDDistNodes");
            // Id is already the key from HasKey above; this line only pins its column name.
            this.Property(t => t.Id).HasColumnName("Id");
            // Explicit names decouple the schema from the C# names: renaming Name in code still
            // reads and writes the "Name" column as long as this string stays.
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.AccessId).HasColumnName("AccessId");
            // This value is the foreign key for the WDWaterSource navigation configured at the
            // end, so saving a node whose value matches no water source fails in the database.
            this.Property(t => t.WDWaterSourceId).HasColumnName("WDWaterSourceId");
            // DomainId, MainLineId and AccessId are plain columns; no navigation or foreign key is
            // configured for them here.
            this.Property(t => t.DomainId).HasColumnName("DomainId");
            this.Property(t => t.MainLineId).HasColumnName("MainLineId");
            this.Property(t => t.Disable).HasColumnName("Disable");
            // The sensor and input identifiers are stored as plain values with no relationship
            // configured, so nothing in this map checks that they point at existing rows.
            this.Property(t => t.PressureSensorId).HasColumnName("PressureSensorId");
            this.Property(t => t.PressureSensorType).HasColumnName("PressureSensorType");
            this.Property(t => t.DigitalInputId).HasColumnName("DigitalInputId");
            this.Property(t => t.MaxFlow).HasColumnName("MaxFlow");
            this.Property(t => t.Notes).HasColumnName("Notes");
            this.Property(t => t.Latitude).HasColumnName("Latitude");
            this.Property(t => t.Longitude).HasColumnName("Longitude");
            this.Property(t => t.Zoom).HasColumnName("Zoom");
            this.Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            this.Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            // TimeStamp only gets a column name here; nothing in this map marks it as a row
            // version or concurrency token.
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.InCommFail).HasColumnName("InCommFail");
            this.Property(t => t.InFailure).HasColumnName("InFailure");
            // These four counters are ordinary stored columns. EF saves whatever the entity holds
            // and recalculates none of them from related rows.
            this.Property(t => t.ConsumerPointsCount).HasColumnName("ConsumerPointsCount");
            this.Property(t => t.DisabledConsumerPoints).HasColumnName("DisabledConsumerPoints");
            this.Property(t => t.ConsumerPointsInCommFail).HasColumnName("ConsumerPointsInCommFail");
            this.Property(t => t.ConsumerPointsInFailure).HasColumnName("ConsumerPointsInFailure");
            this.Property(t => t.ActualFlow).HasColumnName("ActualFlow");
            // Five periods (Daily, Weekly, Monthly, Annually, CustomPeriod) each get six columns:
            // Quota, Allocations and ActualConsumption, each with a matching Price, for 30 columns
            // in all. Adding a period means adding all six lines.
            this.Property(t => t.DailyQuota).HasColumnName("DailyQuota");
            this.Property(t => t.DailyQuotaPrice).HasColumnName("DailyQuotaPrice");
            this.Property(t => t.DailyAllocations).HasColumnName("DailyAllocations");
            this.Property(t => t.DailyAllocationsPrice).HasColumnName("DailyAllocationsPrice");
            this.Property(t => t.DailyActualConsumption).HasColumnName("DailyActualConsumption");
            this.Property(t => t.DailyActualConsumptionPrice).HasColumnName("DailyActualConsumptionPrice");
            this.Property(t => t.WeeklyQuota).HasColumnName("WeeklyQuota");
            this.Property(t => t.WeeklyQuotaPrice).HasColumnName("WeeklyQuotaPrice");
            this.Property(t => t.WeeklyAllocations).HasColumnName("WeeklyAllocations");
            this.Property(t => t.WeeklyAllocationsPrice).HasColumnName("WeeklyAllocationsPrice");
            this.Property(t => t.WeeklyActualConsumption).HasColumnName("WeeklyActualConsumption");
            this.Property(t => t.WeeklyActualConsumptionPrice).HasColumnName("WeeklyActualConsumptionPrice");
            this.Property(t => t.MonthlyQuota).HasColumnName("MonthlyQuota");
            this.Property(t => t.MonthlyQuotaPrice).HasColumnName("MonthlyQuotaPrice");
            this.Property(t => t.MonthlyAllocations).HasColumnName("MonthlyAllocations");
            this.Property(t => t.MonthlyAllocationsPrice).HasColumnName("MonthlyAllocationsPrice");
            this.Property(t => t.MonthlyActualConsumption).HasColumnName("MonthlyActualConsumption");
            this.Property(t => t.MonthlyActualConsumptionPrice).HasColumnName("MonthlyActualConsumptionPrice");
            this.Property(t => t.AnnuallyQuota).HasColumnName("AnnuallyQuota");
            this.Property(t => t.AnnuallyQuotaPrice).HasColumnName("AnnuallyQuotaPrice");
            this.Property(t => t.AnnuallyAllocations).HasColumnName("AnnuallyAllocations");
            this.Property(t => t.AnnuallyAllocationsPrice).HasColumnName("AnnuallyAllocationsPrice");
            this.Property(t => t.AnnuallyActualConsumption).HasColumnName("AnnuallyActualConsumption");
            this.Property(t => t.AnnuallyActualConsumptionPrice).HasColumnName("AnnuallyActualConsumptionPrice");
            // Only the custom period's figures are mapped; its start and end are not among this
            // entity's columns.
            this.Property(t => t.CustomPeriodQuota).HasColumnName("CustomPeriodQuota");
            this.Property(t => t.CustomPeriodQuotaPrice).HasColumnName("CustomPeriodQuotaPrice");
            this.Property(t => t.CustomPeriodAllocations).HasColumnName("CustomPeriodAllocations");
            this.Property(t => t.CustomPeriodAllocationsPrice).HasColumnName("CustomPeriodAllocationsPrice");
            this.Property(t => t.CustomPeriodActualConsumption).HasColumnName("CustomPeriodActualConsumption");
            this.Property(t => t.CustomPeriodActualConsumptionPrice).HasColumnName("CustomPeriodActualConsumptionPrice");

            // Ignored properties get no column and are neither loaded nor saved. Without these
            // calls EF would try to map them as columns or as related types when it builds the
            // model.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

            // Relationships
            this.HasRequired(t => t.WDWaterSource)
                .WithMany(t => t.WDDistNodes)
                .HasForeignKey(d => d.WDWaterSourceId);
        }
    }
}
