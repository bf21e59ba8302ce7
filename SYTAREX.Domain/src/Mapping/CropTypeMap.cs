/*
 * Maps CropType entities to the CropTypes table with required Name and Description and explicit
 * column names. A crop type is the required parent of CropTypeKc and CropTypeDailyDepth rows,
 * whose foreign keys are set up in their own maps.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class CropTypeMap : EntityTypeConfiguration<CropType>
    {
        public CropTypeMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired();

            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("CropTypes");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.Factor).HasColumnName("Factor");
            Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.UpdatedByUserName).HasColumnName("UpdatedByUserName");
            Property(t => t.UpdateByUserId).HasColumnName("UpdateByUserId");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            // Kc and UseFixKc are separate columns, and nothing in this mapping links them or
            // checks MinimumFactor against MaximumFactor or Factor.
            Property(t => t.Kc).HasColumnName("Kc");
            Property(t => t.UseFixKc).HasColumnName("UseFixKc");
            Property(t => t.MinimumFactor).HasColumnName("MinimumFactor");
            Property(t => t.MaximumFactor).HasColumnName("MaximumFactor");
            // ScheduledTasks is stored as an ordinary column of the CropType row.
            Property(t => t.ScheduledTasks).HasColumnName("ScheduledTasks");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
