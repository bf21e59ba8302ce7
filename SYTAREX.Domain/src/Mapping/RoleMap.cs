/*
 * Maps Role to the Roles table. Name is required and limited to 50 characters, Description is
 * required, and the access and ClearAlarm columns are mapped by name only. Validation,
 * TrackingState and ModifiedProperties are ignored.
 */
using System.Data.Entity.ModelConfiguration;
using SYTAREX.Resources;

namespace SYTAREX.Domain.Mapping
{
    public class RoleMap : EntityTypeConfiguration<Role>
    {
        /// <summary>
        /// A null Name, a Name over 50 characters, or a null Description makes SaveChanges throw a
        /// DbEntityValidationException before any SQL is sent.
        /// </summary>
        public RoleMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("Roles");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            // AccessId and the nine ...DefAccess columns that follow carry no range or required
            // rule here, so any value their CLR types allow is stored as given.
            this.Property(t => t.AccessId).HasColumnName("AccessId");
            this.Property(t => t.FieldUnitDefAccess).HasColumnName("FieldUnitDefAccess");
            this.Property(t => t.HWDefAccess).HasColumnName("HWDefAccess");
            this.Property(t => t.IODefAccess).HasColumnName("IODefAccess");
            this.Property(t => t.MainLineDefAccess).HasColumnName("MainLineDefAccess");
            this.Property(t => t.FilterDefAccess).HasColumnName("FilterDefAccess");
            this.Property(t => t.FertPumpDefAccess).HasColumnName("FertPumpDefAccess");
            this.Property(t => t.FertFarmDefAccess).HasColumnName("FertFarmDefAccess");
            this.Property(t => t.FertTankDefAccess).HasColumnName("FertTankDefAccess");
            this.Property(t => t.IrrProgramDefAccess).HasColumnName("IrrProgramDefAccess");
            // ClearAlarm is mapped the same way and sits beside the DefAccess columns.
            this.Property(t => t.ClearAlarm).HasColumnName("ClearAlarm");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignores
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
