/*
 * Configures Entity Framework's mapping of VirtualMeter to the VirtualMeters table: Id as key,
 * Name required and at most 50 characters, each listed property to a column of the same name. A
 * one-to-many link to VirtualMeterInletOutletMeters is required on the child side and cascades on
 * delete, so removing a virtual meter removes those rows too. Three tracking and validation
 * members are excluded from the model. All rules are set in the constructor and take effect once
 * this configuration is added to a model builder.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    /// <summary>
    /// The generic argument binds every lambda below to VirtualMeter, so renaming or removing a
    /// property breaks the build here instead of silently dropping its mapping.
    /// </summary>
    public class VirtualMeterMap : EntityTypeConfiguration<VirtualMeter>
    {
        /// <summary>
        /// Each Property call returns the same configuration object for that property, so settings
        /// from separate calls accumulate rather than replace one another.
        /// </summary>
        public VirtualMeterMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            // Table & Column Mappings
            Property(t => t.Name).IsRequired().HasMaxLength(50);

            // Naming the table explicitly keeps it fixed even if Entity Framework's pluralizing
            // naming convention would produce something else.
            ToTable("VirtualMeters");

            // Second configuration of Name: it adds the column name to the required and
            // 50-character rules set above and keeps them.
            Property(t => t.Name).HasColumnName("Name");
            // Each column name equals its property name, so these calls restate the default, but
            // they also keep the existing column if a property is later renamed.
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            Property(t => t.PulseUnit).HasColumnName("PulseUnit");
            Property(t => t.FlowUnit).HasColumnName("FlowUnit");
            Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            Property(t => t.LastSample).HasColumnName("LastSample");
            Property(t => t.StatusBits).HasColumnName("StatusBits");
            Property(t => t.Accumulator).HasColumnName("Accumulator");
            Property(t => t.FertMeter).HasColumnName("FertMeter");
            Property(t => t.MeterInternalNumber).HasColumnName("MeterInternalNumber");
            Property(t => t.Flow).HasColumnName("Flow");
            Property(t => t.ListStartIndex).HasColumnName("ListStartIndex");
            Property(t => t.OwnerID).HasColumnName("OwnerID");
            Property(t => t.OwnerType).HasColumnName("OwnerType");
            Property(t => t.CurrIrrigationProgram).HasColumnName("CurrIrrigationProgram");
            Property(t => t.ProgramStatus).HasColumnName("ProgramStatus");
            Property(t => t.OwnerStatus).HasColumnName("OwnerStatus");
            Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            Property(t => t.VolumeUnit).HasColumnName("VolumeUnit");
            Property(t => t.VolumeDecimalPlaces).HasColumnName("VolumeDecimalPlaces");
            // Mapped as an ordinary column; nothing in this map makes it a row version or
            // concurrency token.
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            Property(t => t.Latitude).HasColumnName("Latitude");
            Property(t => t.Longitude).HasColumnName("Longitude");
            Property(t => t.Zoom).HasColumnName("Zoom");
            Property(t => t.AccYear).HasColumnName("AccYear");
            Property(t => t.MaxYearAlarmLevel).HasColumnName("MaxYearAlarmLevel");
            Property(t => t.MaxYearAlarmLevelReported).HasColumnName("MaxYearAlarmLevelReported");
            Property(t => t.MinYearAlarmLevel).HasColumnName("MinYearAlarmLevel");
            Property(t => t.AccMonth).HasColumnName("AccMonth");
            Property(t => t.MaxMonthAlarmLevel).HasColumnName("MaxMonthAlarmLevel");
            Property(t => t.MaxMonthAlarmLevelReported).HasColumnName("MaxMonthAlarmLevelReported");
            Property(t => t.MinMonthAlarmLevel).HasColumnName("MinMonthAlarmLevel");
            Property(t => t.AccWeek).HasColumnName("AccWeek");
            Property(t => t.MaxWeekAlarmLevel).HasColumnName("MaxWeekAlarmLevel");
            Property(t => t.MaxWeekAlarmLevelReported).HasColumnName("MaxWeekAlarmLevelReported");
            Property(t => t.MinWeekAlarmLevel).HasColumnName("MinWeekAlarmLevel");
            Property(t => t.AccYesterday).HasColumnName("AccYesterday");
            Property(t => t.AccDay).HasColumnName("AccDay");
            Property(t => t.MaxDayAlarmLevel).HasColumnName("MaxDayAlarmLevel");
            Property(t => t.MaxDayAlarmLevelReported).HasColumnName("MaxDayAlarmLevelReported");
            Property(t => t.MinDayAlarmLevel).HasColumnName("MinDayAlarmLevel");
            Property(t => t.IncludeInSum).HasColumnName("IncludeInSum");
            // From here the Min...Reported columns follow IncludeInSum instead of their matching
            // alarm levels; the order of these calls has no effect on the model or the table.
            Property(t => t.MinDayAlarmLevelReported).HasColumnName("MinDayAlarmLevelReported");
            Property(t => t.MinWeekAlarmLevelReported).HasColumnName("MinWeekAlarmLevelReported");
            Property(t => t.MinMonthAlarmLevelReported).HasColumnName("MinMonthAlarmLevelReported");
            Property(t => t.MinYearAlarmLevelReported).HasColumnName("MinYearAlarmLevelReported");
            Property(t => t.ReportTable).HasColumnName("ReportTable");
            Property(t => t.ReportTableRow).HasColumnName("ReportTableRow");

            // Relationships
            HasMany(p => p.VirtualMeterInletOutletMeters).WithRequired(p => p.VirtualMeter).WillCascadeOnDelete();

            // Ignored members get no column and are never saved or loaded; TrackingState and
            // ModifiedProperties are TrackableEntities change-tracking state that lives only in
            // memory.
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

        }
    }
}
