/*
 * Maps PIU to the PIUs table with Id as key and Name required and limited to 50 characters, and
 * names each stored column after its property.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class PIUMap : EntityTypeConfiguration<PIU>
    {
        public PIUMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            ToTable("PIUs");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Address).HasColumnName("Address");
            Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            Property(t => t.Latitude).HasColumnName("Latitude");
            Property(t => t.Longitude).HasColumnName("Longitude");
            Property(t => t.Zoom).HasColumnName("Zoom");

            // Ignored Properties
            Ignore(t => t.IOModuleTypeId);
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
