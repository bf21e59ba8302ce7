/*
 * Configures how Entity Framework stores queue entries in the IRRInetCommQueues table: rows are
 * keyed on Id, QueueItem cannot be null, and each listed property maps to a column with the same
 * name.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class IRRInetCommQueueMap : EntityTypeConfiguration<IRRInetCommQueue>
    {
        public IRRInetCommQueueMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.QueueItem)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("IRRInetCommQueues");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.QueueItem).HasColumnName("QueueItem");
            this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            this.Property(t => t.Priority).HasColumnName("Priority");
            this.Property(t => t.QueueType).HasColumnName("QueueType");
            this.Property(t => t.EntityId).HasColumnName("EntityId");

            // Relationships
            this.Ignore(t => t.Validation);
            // The TrackableEntities change-tracking members are left out of the model, so they get
            // no columns and are never saved.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
