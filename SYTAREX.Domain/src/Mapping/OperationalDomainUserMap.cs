/*
 * Maps OperationalDomainUser rows, each pairing a UserId and an Authority value with one
 * OperationalDomain, to the OperationalDomainUsers table.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class OperationalDomainUserMap : EntityTypeConfiguration<OperationalDomainUser>
    {
        public OperationalDomainUserMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("OperationalDomainUsers");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.OperationalDomainId).HasColumnName("OperationalDomainId");
            Property(t => t.UserId).HasColumnName("UserId");
            Property(t => t.Authority).HasColumnName("Authority");

            // Ignored Properties
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.OperationalDomain)
                .WithMany(t => t.OperationalDomainUsers)
                .HasForeignKey(d => d.OperationalDomainId);
        }
    }
}
