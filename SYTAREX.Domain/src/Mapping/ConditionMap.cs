/*
 * Maps Condition entities to the Conditions table, requiring Name and Description and linking each
 * condition to a required ConditionGroup through ConditionGroupId. A condition is also the
 * required parent of ConditionIf and ConditionThen rows, whose links are set up in their own maps,
 * so a ConditionGroup must exist before its conditions are saved, and a Condition before its ifs
 * and thens.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class ConditionMap : EntityTypeConfiguration<Condition>
    {
        public ConditionMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired();

            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("Conditions");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Active).HasColumnName("Active");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.IfType).HasColumnName("IfType");
            // The ExecuteAfter and ExecuteFor groups are each stored as three separate columns,
            // with no rule here linking a flag to its setpoint or started value.
            Property(t => t.ExecuteAfterFlag).HasColumnName("ExecuteAfterFlag");
            Property(t => t.ExecuteAfterSetpoint).HasColumnName("ExecuteAfterSetpoint");
            Property(t => t.ExecuteAfterStarted).HasColumnName("ExecuteAfterStarted");
            Property(t => t.ExecuteForFlag).HasColumnName("ExecuteForFlag");
            Property(t => t.ExecuteForSetpoint).HasColumnName("ExecuteForSetpoint");
            Property(t => t.ExecuteForStarted).HasColumnName("ExecuteForStarted");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.ConditionGroupId).HasColumnName("ConditionGroupId");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasRequired(t => t.ConditionGroup)
                .WithMany(t => t.Conditions)
                .HasForeignKey(d => d.ConditionGroupId);

        }
    }
}
