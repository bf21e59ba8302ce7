/*
 * Maps OperationalDomain to the OperationalDomains table and makes it a self-referencing tree.
 * Each domain may name a parent through OperationalDomainId, and the parent lists it in
 * OperationalDomainChildren. Name and Description are required, and the remaining columns keep
 * their property names.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class OperationalDomainMap : EntityTypeConfiguration<OperationalDomain>
    {
        public OperationalDomainMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired();

            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("OperationalDomains");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            Property(t => t.WSImpact).HasColumnName("WSImpact");
            Property(t => t.WSType).HasColumnName("WSType");
            Property(t => t.WS).HasColumnName("WS");
            Property(t => t.FactorImpact).HasColumnName("FactorImpact");
            Property(t => t.FactorType).HasColumnName("FactorType");
            Property(t => t.FactorMin).HasColumnName("FactorMin");
            Property(t => t.FactorMax).HasColumnName("FactorMax");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.Factor).HasColumnName("Factor");
            Property(t => t.Index).HasColumnName("Index");
            // OperationalDomainId holds the parent domain's Id, not this row's own key; it is the
            // foreign key used by the relationship below.
            Property(t => t.OperationalDomainId).HasColumnName("OperationalDomainId");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.ResumeTime).HasColumnName("ResumeTime");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            Property(t => t.ScheduledTasks).HasColumnName("ScheduledTasks");

            // Ignored Properties
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);

            // Relationships
            HasOptional(t => t.Parent)
                .WithMany(t => t.OperationalDomainChildren)
                .HasForeignKey(d => d.OperationalDomainId);
        }
    }
}
