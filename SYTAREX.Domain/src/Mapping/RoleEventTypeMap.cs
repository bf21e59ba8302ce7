/*
 * Maps RoleEventType to the RoleEventTypes table. It keys the entity on Id, names each column
 * after its property, and ignores Validation, TrackingState and ModifiedProperties. No property is
 * marked required or length-limited.
 */
using System.Data.Entity.ModelConfiguration;
using SYTAREX.Resources;

namespace SYTAREX.Domain.Mapping
{
    public class RoleEventTypeMap : EntityTypeConfiguration<RoleEventType>
    {
        public RoleEventTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);


            // Table & Column Mappings
            this.ToTable("RoleEventTypes");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.Role).HasColumnName("Role");
            this.Property(t => t.EventType).HasColumnName("EventType");
            // The four Notify columns get no constraints, and nothing here makes a Role and
            // EventType pair unique, so duplicate pairs are not rejected by this mapping.
            this.Property(t => t.NotifyPopup).HasColumnName("NotifyPopup");
            this.Property(t => t.NotifyEmail).HasColumnName("NotifyEmail");
            this.Property(t => t.NotifySMS).HasColumnName("NotifySMS");
            this.Property(t => t.NotifyPager).HasColumnName("NotifyPager");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignores
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
