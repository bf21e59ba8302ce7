/*
 * Tells Entity Framework how to store AO entities in the AOs table, with Id as key, Name as a
 * required column of at most 50 characters, an explicit column name for every persisted property,
 * and three tracking and validation properties left out of the model.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class AOMap : EntityTypeConfiguration<AO>
    {
        public AOMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("AOs");
            // Every column name equals its property name, so these calls pin the schema and
            // renaming a C# property will not rename its column. Calling Property again for Name
            // adds to the rules set above rather than replacing them.
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.PhysicalConnectionType).HasColumnName("PhysicalConnectionType");
            Property(t => t.Value).HasColumnName("Value");
            Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            Property(t => t.Unit).HasColumnName("Unit");
            Property(t => t.StatusBits).HasColumnName("StatusBits");
            Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            Property(t => t.LastSample).HasColumnName("LastSample");
            Property(t => t.OwnerId).HasColumnName("OwnerId");
            Property(t => t.OwnerType).HasColumnName("OwnerType");
            Property(t => t.OwnerStatus).HasColumnName("OwnerStatus");
            Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            Property(t => t.HWStatus).HasColumnName("HWStatus");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            Property(t => t.IOModuleId).HasColumnName("IOModuleId");
            Property(t => t.IOModuleChannel).HasColumnName("IOModuleChannel");
            Property(t => t.Latitude).HasColumnName("Latitude");
            Property(t => t.Longitude).HasColumnName("Longitude");
            Property(t => t.Zoom).HasColumnName("Zoom");

            // Ignore
            Ignore(t => t.Validation);
            // Ignored members are never read from or written to the table.
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
