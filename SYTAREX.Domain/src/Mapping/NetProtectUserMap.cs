/*
 * Maps NetProtectUser rows, each pairing a UserId and an Authority value with one NetProtect, to
 * the NetProtectUsers table.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class NetProtectUserMap : EntityTypeConfiguration<NetProtectUser>
    {
        public NetProtectUserMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("NetProtectUsers");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.NetProtectId).HasColumnName("NetProtectId");
            Property(t => t.UserId).HasColumnName("UserId");
            Property(t => t.Authority).HasColumnName("Authority");

            // Ignored Properties
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.NetProtect)
                .WithMany(t => t.NetProtectUsers)
                .HasForeignKey(d => d.NetProtectId);
        }
    }
}
