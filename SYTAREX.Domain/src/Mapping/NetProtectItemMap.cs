/*
 * Maps NetProtectItem rows to the NetProtectItems table and ties each one to exactly one
 * NetProtect, which lists them in its NetProtectItems collection.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class NetProtectItemMap : EntityTypeConfiguration<NetProtectItem>
    {
        public NetProtectItemMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("NetProtectItems");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.NetProtectId).HasColumnName("NetProtectId");
            Property(t => t.Entity).HasColumnName("Entity");
            Property(t => t.EntityType).HasColumnName("EntityType");
            Property(t => t.IsInlet).HasColumnName("IsInlet");
            Property(t => t.LastQuantity).HasColumnName("LastQuantity");
            Property(t => t.LastFlow).HasColumnName("LastFlow");

            // Ignored Properties
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.NetProtect)
                .WithMany(t => t.NetProtectItems)
                .HasForeignKey(d => d.NetProtectId);
        }
    }
}
