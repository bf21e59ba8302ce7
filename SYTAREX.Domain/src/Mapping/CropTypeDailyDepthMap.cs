/*
 * Maps CropTypeDailyDepth entities to the CropTypeDailyDepths table, with each row owned by a
 * required CropType through CropTypeId and listed under its CropTypeDailyDepths collection.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class CropTypeDailyDepthMap : EntityTypeConfiguration<CropTypeDailyDepth>
    {
        public CropTypeDailyDepthMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("CropTypeDailyDepths");
            Property(t => t.Id).HasColumnName("Id");
            // Date and Depth carry no extra rules, and this mapping does not make a date unique
            // per crop type.
            Property(t => t.Date).HasColumnName("Date");
            Property(t => t.Depth).HasColumnName("Depth");
            Property(t => t.CropTypeId).HasColumnName("CropTypeId");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.CropType)
                .WithMany(t => t.CropTypeDailyDepths)
                .HasForeignKey(d => d.CropTypeId);

        }
    }
}
