/*
 * Maps the AI entity to the AIs table for Entity Framework, with Id as the primary key and one
 * explicit column for each stored property. Its optional link to a data logger row is configured
 * in AIDataLoggerMap rather than here, so this map holds no relationship settings.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.Spatial;
namespace SYTAREX.Domain.Mapping
{
    public class AIMap : EntityTypeConfiguration<AI>
    {
        public AIMap()
        {
			// Primary Key
			this.HasKey(t => t.Id);

			// Properties
			this.Property(t => t.Name)
				.IsRequired()
				.HasMaxLength(50);

			// Table & Column Mappings
			this.ToTable("AIs");
			// Name is configured a second time here, and the column name adds to the earlier
			// required and 50-character rules rather than replacing them. The result is a non-null
			// column, and EF validation rejects values longer than 50 characters on save.
			this.Property(t => t.Name).HasColumnName("Name");
			this.Property(t => t.Description).HasColumnName("Description");
			this.Property(t => t.Id).HasColumnName("Id");
			this.Property(t => t.InternalNumber).HasColumnName("InternalNumber");
			this.Property(t => t.AccessId).HasColumnName("AccessId");
			this.Property(t => t.PhysicalConnectionType).HasColumnName("PhysicalConnectionType");
			this.Property(t => t.Value).HasColumnName("Value");
			this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
			this.Property(t => t.Unit).HasColumnName("Unit");
			this.Property(t => t.SensorType).HasColumnName("SensorType");
			this.Property(t => t.StatusBits).HasColumnName("StatusBits");
			this.Property(t => t.LastUpdate).HasColumnName("LastUpdate");
			this.Property(t => t.LastSample).HasColumnName("LastSample");
			this.Property(t => t.ExtraData).HasColumnName("ExtraData");
			this.Property(t => t.SampleNumber).HasColumnName("SampleNumber");
			this.Property(t => t.SamplesDelay).HasColumnName("SamplesDelay");
			this.Property(t => t.RemainingSampleDelay).HasColumnName("RemainingSampleDelay");
			this.Property(t => t.PendingRequest).HasColumnName("PendingRequest");
			this.Property(t => t.HWStatus).HasColumnName("HWStatus");
			this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

			// IOModuleId is mapped as a plain column, and no relationship is configured for it in
			// this map.
			this.Property(t => t.IOModuleId).HasColumnName("IOModuleId");
			this.Property(t => t.IOModuleChannel).HasColumnName("IOModuleChannel");

			this.Property(t => t.Latitude).HasColumnName("Latitude");
			this.Property(t => t.Longitude).HasColumnName("Longitude");
			this.Property(t => t.Zoom).HasColumnName("Zoom");

			// Ignore
			this.Ignore(t => t.Validation);
			// These ignored members, along with Validation, have no columns and are not persisted.
			this.Ignore(t => t.TrackingState);
			this.Ignore(t => t.ModifiedProperties);
        }
    }
}
