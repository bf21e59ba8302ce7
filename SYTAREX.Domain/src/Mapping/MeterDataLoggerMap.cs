/*
 * Maps MeterDataLogger to the MeterDataLoggers table with the same column layout as the other data
 * logger maps, and ties each row to one Meter through a required-to-optional relationship.
 * Meter_Id is both the primary key and the foreign key, so a meter has at most one logger row and
 * that row takes the meter's key value.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.Spatial;

namespace SYTAREX.Domain.Mapping
{
    public class MeterDataLoggerMap : EntityTypeConfiguration<MeterDataLogger>
    {
        /// <summary>
        /// WillCascadeOnDelete(true) in the relationship below removes the logger row whenever its
        /// meter is deleted.
        /// </summary>
        public MeterDataLoggerMap()
        {
			// Primary Key
			this.HasKey(t => t.Meter_Id);

			// Table & Column Mappings
			this.ToTable("MeterDataLoggers");
        
			// Properties
			this.Property(t => t.Meter_Id).HasColumnName("Meter_Id");
			this.Property(t => t.TimeChange).HasColumnName("TimeChange");
			this.Property(t => t.ValueChange).HasColumnName("ValueChange");
			this.Property(t => t.BurstOnTimeChange).HasColumnName("BurstOnTimeChange");
			this.Property(t => t.BurstOnValueChange).HasColumnName("BurstOnValueChange");
			this.Property(t => t.BurstOnSetpointChange).HasColumnName("BurstOnSetpointChange");
			this.Property(t => t.LogOnTimeChange).HasColumnName("LogOnTimeChange");
			this.Property(t => t.LogOnValueChange).HasColumnName("LogOnValueChange");
			this.Property(t => t.LogOnSetpointChange).HasColumnName("LogOnSetpointChange");
			// Each of the four setpoint slots maps a value and a hysteresis here, plus an enable
			// flag further down, to columns of the same name.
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
			this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
			this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

			// Relationships
			this.HasRequired(p => p.Meter)
				.WithOptional(p => p.DataLogger)
				.WillCascadeOnDelete(true);

			// Ignore
			this.Ignore(t => t.Validation);
			// Ignored members have no column, so whatever they hold is lost when the entity is
			// reloaded from the database.
			this.Ignore(t => t.TrackingState);
			this.Ignore(t => t.ModifiedProperties);
        }
    }
}
