/*
 * Maps CropTypeKc entities to the CropTypeKcs table, each a Date and Value pair owned by a
 * required CropType through CropTypeId and listed under its CropTypeKcs collection. With EF's
 * default conventions, deleting the CropType also deletes these rows.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class CropTypeKcMap : EntityTypeConfiguration<CropTypeKc>
    {
        public CropTypeKcMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("CropTypeKcs");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Date).HasColumnName("Date");
            Property(t => t.Value).HasColumnName("Value");
            Property(t => t.CropTypeId).HasColumnName("CropTypeId");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.CropType)
                .WithMany(t => t.CropTypeKcs)
                .HasForeignKey(d => d.CropTypeId);

        }
    }
}
