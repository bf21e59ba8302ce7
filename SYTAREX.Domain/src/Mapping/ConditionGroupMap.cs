/*
 * Maps ConditionGroup entities to the ConditionGroups table with required Name and Description and
 * explicit column names. Its Conditions collection is filled through the ConditionGroupId key that
 * ConditionMap configures.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{

    public class ConditionGroupMap : EntityTypeConfiguration<ConditionGroup>
    {
        public ConditionGroupMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired();

            // Neither Name nor Description gets a maximum length, unlike the 50-character Name in
            // other maps.
            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("ConditionGroups");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignore
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
