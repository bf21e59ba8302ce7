/*
 * Maps VirtualAIDataLogger to the VirtualAIDataLoggers table and links it to VirtualAI as a
 * one-to-zero-or-one dependent whose key, VirtualAI_Id, is shared with its owner. The constructor
 * sets the key, the table, the column names, the relationship with cascading delete and the
 * ignored members. The configuration takes effect once it is added to a DbModelBuilder's
 * configurations.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.Spatial;

namespace SYTAREX.Domain.Mapping
{
    public class VirtualAIDataLoggerMap : EntityTypeConfiguration<VirtualAIDataLogger>
    {
        /// <summary>
        /// Because the key is also the foreign key, inserting a logger row requires an existing
        /// VirtualAI with the same key value. Deleting that VirtualAI removes the logger row
        /// through the cascade set below.
        /// </summary>
        public VirtualAIDataLoggerMap()
        {
			// Primary Key
			this.HasKey(t => t.VirtualAI_Id);

			// Table & Column Mappings
			this.ToTable("VirtualAIDataLoggers");
        
			// Properties
			this.Property(t => t.VirtualAI_Id).HasColumnName("VirtualAI_Id");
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
			this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
			// TimeStamp is mapped as an ordinary column and is not configured as a concurrency
			// token here.
			this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

			// Relationships
			this.HasRequired(p => p.VirtualAI)
				.WithOptional(p => p.DataLogger)
				.WillCascadeOnDelete(true);

			// Ignore
			this.Ignore(t => t.Validation);
			// Excluded members have no column and are not round-tripped through the database.
			this.Ignore(t => t.TrackingState);
			this.Ignore(t => t.ModifiedProperties);
        }
    }
}
