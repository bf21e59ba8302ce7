/*
 * Maps ConditionThen entities to the ConditionThens table and ties each to a required Condition by
 * ConditionId, exposed on the condition as ConditionThens. Because the link is required,
 * ConditionId cannot be null.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class ConditionThenMap : EntityTypeConfiguration<ConditionThen>
    {
        public ConditionThenMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("ConditionThens");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Type).HasColumnName("Type");
            Property(t => t.EntityId).HasColumnName("EntityId");
            Property(t => t.Value).HasColumnName("Value");
            Property(t => t.ConditionId).HasColumnName("ConditionId");
            // ComplexValue is mapped like Value, with no length or required rule.
            Property(t => t.ComplexValue).HasColumnName("ComplexValue");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.Condition)
                .WithMany(t => t.ConditionThens)
                .HasForeignKey(d => d.ConditionId);

        }
    }
}
