/*
 * Maps SampleProfile to the SampleProfiles table. Only Name is constrained: it is required and
 * limited to 50 characters. The rest are plain columns: a set of per-kind settings, a matching set
 * of ...LastSample columns, PredefinedId and TimeStamp. Column names equal property names, so
 * renaming a property leaves its column name unchanged. Validation, TrackingState and
 * ModifiedProperties are ignored.
 */
using System.Data.Entity.ModelConfiguration;
using SYTAREX.Resources;

namespace SYTAREX.Domain.Mapping
{
    public class SampleProfileMap : EntityTypeConfiguration<SampleProfile>
    {
        /// <summary>
        /// A null Name or one over 50 characters fails SaveChanges validation. Description and
        /// every other column get no required or length rule.
        /// </summary>
        public SampleProfileMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("SampleProfiles");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            // The columns from MainLine to Accumulation each pair with a ...LastSample column
            // further down, except AutoInsert, which has none. That gives 16 pairs.
            this.Property(t => t.MainLine).HasColumnName("MainLine");
            this.Property(t => t.Irrigation).HasColumnName("Irrigation");
            this.Property(t => t.DigitalInput).HasColumnName("DigitalInput");
            this.Property(t => t.DigitalOutput).HasColumnName("DigitalOutput");
            this.Property(t => t.Counters).HasColumnName("Counters");
            this.Property(t => t.Dummy).HasColumnName("Dummy");
            this.Property(t => t.LogicCondition).HasColumnName("LogicCondition");
            this.Property(t => t.AnalogInput).HasColumnName("AnalogInput");
            this.Property(t => t.TATI).HasColumnName("TATI");
            // AutoInsert sits among the per-kind columns but has no LastSample partner.
            this.Property(t => t.AutoInsert).HasColumnName("AutoInsert");
            this.Property(t => t.AnalogOutput).HasColumnName("AnalogOutput");
            this.Property(t => t.VirtualAI).HasColumnName("VirtualAI");
            this.Property(t => t.FertPump).HasColumnName("FertPump");
            this.Property(t => t.FilterProgram).HasColumnName("FilterProgram");
            this.Property(t => t.RemoteUnit).HasColumnName("RemoteUnit");
            this.Property(t => t.ReportMeter).HasColumnName("ReportMeter");
            // Accumulation comes last in this group, but its LastSample column opens the next
            // group.
            this.Property(t => t.Accumulation).HasColumnName("Accumulation");
            // The 16 LastSample columns follow in their own block. Keeping each name identical to
            // its property means adding a kind requires two mappings whose names match existing
            // columns.
            this.Property(t => t.AccumulationLastSample).HasColumnName("AccumulationLastSample");
            this.Property(t => t.MainLineLastSample).HasColumnName("MainLineLastSample");
            this.Property(t => t.IrrigationLastSample).HasColumnName("IrrigationLastSample");
            this.Property(t => t.DigitalInputLastSample).HasColumnName("DigitalInputLastSample");
            this.Property(t => t.DigitalOutputLastSample).HasColumnName("DigitalOutputLastSample");
            this.Property(t => t.CountersLastSample).HasColumnName("CountersLastSample");
            this.Property(t => t.DummyLastSample).HasColumnName("DummyLastSample");
            this.Property(t => t.LogicConditionLastSample).HasColumnName("LogicConditionLastSample");
            this.Property(t => t.AnalogInputLastSample).HasColumnName("AnalogInputLastSample");
            this.Property(t => t.TATILastSample).HasColumnName("TATILastSample");
            this.Property(t => t.AnalogOutputLastSample).HasColumnName("AnalogOutputLastSample");
            this.Property(t => t.VirtualAILastSample).HasColumnName("VirtualAILastSample");
            this.Property(t => t.FertPumpLastSample).HasColumnName("FertPumpLastSample");
            this.Property(t => t.FilterProgramLastSample).HasColumnName("FilterProgramLastSample");
            this.Property(t => t.RemoteUnitLastSample).HasColumnName("RemoteUnitLastSample");
            this.Property(t => t.ReportMeterLastSample).HasColumnName("ReportMeterLastSample");
            // PredefinedId is a scalar column only; no navigation or foreign key is declared for
            // it here.
            this.Property(t => t.PredefinedId).HasColumnName("PredefinedId");
            // TimeStamp is an ordinary column and is not set up as a row version.
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignores
            this.Ignore(t => t.Validation);
            // Together with Validation just above, these Ignore calls keep TrackingState and
            // ModifiedProperties out of the model, so Code First does not try to map them to
            // columns.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
