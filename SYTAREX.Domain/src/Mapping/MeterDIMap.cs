/*
 * Maps the MeterDI entity to the MeterDIs table with the Entity Framework 6 fluent API. Id is the
 * key, and Name is required and limited to 50 characters. Every stored column is named explicitly,
 * and three in-memory tracking properties are left out of the model. The settings take effect once
 * this configuration is registered with the model builder, and EF builds the model once per
 * context type and caches it.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class MeterDIMap : EntityTypeConfiguration<MeterDI>
    {
        /// <summary>
        /// These calls only record configuration on the base class; no SQL runs here, so the
        /// MeterDIs table must already have, or be migrated to, the columns named below.
        /// </summary>
        public MeterDIMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("MeterDIs");
            // Each HasColumnName string ties a property to a column regardless of its C# name:
            // renaming Flow to FlowRate would still read and write column Flow, while editing only
            // the string points the property at a different column. The order of these calls does
            // not change which column each property maps to.
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.PhysicalConnectionType).HasColumnName("PhysicalConnectionType");
            Property(t => t.Accumulator).HasColumnName("Accumulator");
            Property(t => t.Flow).HasColumnName("Flow");
            Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            Property(t => t.MeterInternalNumber).HasColumnName("MeterInternalNumber");
            Property(t => t.FlowUnit).HasColumnName("FlowUnit");
            Property(t => t.PulseUnit).HasColumnName("PulseUnit");
            Property(t => t.StatusBits).HasColumnName("StatusBits");
            Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            Property(t => t.LastSample).HasColumnName("LastSample");
            Property(t => t.VirtualMember).HasColumnName("VirtualMember");
            Property(t => t.OwnerType).HasColumnName("OwnerType");
            Property(t => t.OwnerID).HasColumnName("OwnerID");
            Property(t => t.CurrIrrigationProgram).HasColumnName("CurrIrrigationProgram");
            Property(t => t.ProgramStatus).HasColumnName("ProgramStatus");
            Property(t => t.OwnerStatus).HasColumnName("OwnerStatus");
            Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            Property(t => t.HWStatus).HasColumnName("HWStatus");
            Property(t => t.VolumeUnit).HasColumnName("VolumeUnit");
            Property(t => t.VolumeDecimalPlaces).HasColumnName("VolumeDecimalPlaces");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            Property(t => t.IOModuleId).HasColumnName("IOModuleId");
            Property(t => t.IOModuleChannel).HasColumnName("IOModuleChannel");
            Property(t => t.Latitude).HasColumnName("Latitude");
            Property(t => t.Longitude).HasColumnName("Longitude");
            Property(t => t.Zoom).HasColumnName("Zoom");
            // The Year, Month, Week and Day groups each map an Acc column, a Max and a Min alarm
            // level, and a Reported column for each level; the Min...Reported columns of all four
            // groups are mapped further down, so a new group needs entries in both places.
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
            Property(t => t.AnalogInput).HasColumnName("AnalogInput");
            Property(t => t.FlowCutOff).HasColumnName("FlowCutOff");
            Property(t => t.AIInternalNumber).HasColumnName("AIInternalNumber");
            Property(t => t.ExtraData).HasColumnName("ExtraData");
            // These four complete the Min...Reported columns for the Day, Week, Month and Year
            // groups above.
            Property(t => t.MinDayAlarmLevelReported).HasColumnName("MinDayAlarmLevelReported");
            Property(t => t.MinWeekAlarmLevelReported).HasColumnName("MinWeekAlarmLevelReported");
            Property(t => t.MinMonthAlarmLevelReported).HasColumnName("MinMonthAlarmLevelReported");
            Property(t => t.MinYearAlarmLevelReported).HasColumnName("MinYearAlarmLevelReported");
            Property(t => t.ReportTable).HasColumnName("ReportTable");
            Property(t => t.ReportTableRow).HasColumnName("ReportTableRow");

            // Ignored Properties
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
