/*
 * Maps the VirtualMeterDataLogger entity to the VirtualMeterDataLoggers table for Entity Framework
 * 6. VirtualMeter_Id serves as both the primary key and the link to the owning VirtualMeter, so
 * each virtual meter has at most one data logger row.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class VirtualMeterDataLoggerMap : EntityTypeConfiguration<VirtualMeterDataLogger>
    {
        /// <summary>
        /// The required-to-optional relationship makes VirtualMeter_Id a shared primary key: EF6
        /// uses the dependent's key as the foreign key, so a logger can only be saved for an
        /// existing VirtualMeter whose key it equals. WillCascadeOnDelete(true) removes the logger
        /// when its VirtualMeter is deleted, both through the database constraint and for a logger
        /// loaded in the context.
        /// </summary>
        public VirtualMeterDataLoggerMap()
        {
            // Primary Key
            this.HasKey(t => t.VirtualMeter_Id);

            // Table & Column Mappings
            this.ToTable("VirtualMeterDataLoggers");
            this.Property(t => t.VirtualMeter_Id).HasColumnName("VirtualMeter_Id");
            this.Property(t => t.TimeChange).HasColumnName("TimeChange");
            this.Property(t => t.ValueChange).HasColumnName("ValueChange");
            this.Property(t => t.BurstOnTimeChange).HasColumnName("BurstOnTimeChange");
            this.Property(t => t.BurstOnValueChange).HasColumnName("BurstOnValueChange");
            this.Property(t => t.BurstOnSetpointChange).HasColumnName("BurstOnSetpointChange");
            this.Property(t => t.LogOnTimeChange).HasColumnName("LogOnTimeChange");
            this.Property(t => t.LogOnValueChange).HasColumnName("LogOnValueChange");
            this.Property(t => t.LogOnSetpointChange).HasColumnName("LogOnSetpointChange");
            this.Property(t => t.SP1Value).HasColumnName("SP1Value");
            this.Property(t => t.SP1Hysteresis).HasColumnName("SP1Hysteresis");
            this.Property(t => t.SP2Value).HasColumnName("SP2Value");
            this.Property(t => t.SP2Hysteresis).HasColumnName("SP2Hysteresis");
            this.Property(t => t.SP3Value).HasColumnName("SP3Value");
            this.Property(t => t.SP3Hysteresis).HasColumnName("SP3Hysteresis");
            this.Property(t => t.SP4Value).HasColumnName("SP4Value");
            this.Property(t => t.SP4Hysteresis).HasColumnName("SP4Hysteresis");
            this.Property(t => t.EnableSP1).HasColumnName("EnableSP1");
            this.Property(t => t.EnableSP2).HasColumnName("EnableSP2");
            this.Property(t => t.EnableSP3).HasColumnName("EnableSP3");
            this.Property(t => t.EnableSP4).HasColumnName("EnableSP4");
            this.Property(t => t.InternalNum).HasColumnName("InternalNum");
            // FieldUnitId and InternalNum are plain columns in this map; no relationship is
            // configured for them here.
            this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Relationships
            this.HasRequired(t => t.VirtualMeter)
                .WithOptional(t => t.DataLogger)
                .WillCascadeOnDelete(true);

            // Ignored properties
            this.Ignore(e => e.Validation);
            // As in the other maps, these properties are kept out of the model, so the table needs
            // no columns for them.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
