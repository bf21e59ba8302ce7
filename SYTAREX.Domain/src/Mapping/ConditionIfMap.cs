/*
 * Maps ConditionIf entities to the ConditionIfs table and makes each one belong to a required
 * Condition through ConditionId, reachable from the condition as ConditionIfs. With EF's default
 * conventions, deleting a Condition also deletes its ConditionIf rows.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class ConditionIfMap : EntityTypeConfiguration<ConditionIf>
    {
        public ConditionIfMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Table & Column Mappings
            ToTable("ConditionIfs");
            Property(t => t.Id).HasColumnName("Id");
            // Apart from the key, no property carries an extra rule, so paired fields such as
            // Value and Value2 or DateValue and DateValue2 are stored exactly as set, and IfIndex
            // is not made unique or ordered.
            Property(t => t.IfIndex).HasColumnName("IfIndex");
            Property(t => t.Type).HasColumnName("Type");
            Property(t => t.Sign).HasColumnName("Sign");
            Property(t => t.Value).HasColumnName("Value");
            Property(t => t.EntityId).HasColumnName("EntityId");
            Property(t => t.DateValue).HasColumnName("DateValue");
            Property(t => t.ConditionId).HasColumnName("ConditionId");
            Property(t => t.Value2).HasColumnName("Value2");
            Property(t => t.DateValue2).HasColumnName("DateValue2");
            Property(t => t.OrWithPrevious).HasColumnName("OrWithPrevious");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.Condition)
                .WithMany(t => t.ConditionIfs)
                .HasForeignKey(d => d.ConditionId);

        }
    }
}
