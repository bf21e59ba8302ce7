/*
 * Maps CommRetry entities to the CommRetries table and ties each one to a required CommProfile
 * through CommProfileId, exposed on the profile as CommRetries. Because the link is required, the
 * foreign key cannot be null, and with EF's default conventions deleting a profile also deletes
 * its retries.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class CommRetryMap : EntityTypeConfiguration<CommRetry>
    {
        public CommRetryMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("CommRetries");
            Property(t => t.Index).HasColumnName("Index");
            Property(t => t.ResendDelay).HasColumnName("ResendDelay");
            Property(t => t.Type).HasColumnName("Type");
            Property(t => t.CommProfileId).HasColumnName("CommProfileId");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.CommProfile)
                .WithMany(t => t.CommRetries)
                .HasForeignKey(d => d.CommProfileId);

        }
    }
}
