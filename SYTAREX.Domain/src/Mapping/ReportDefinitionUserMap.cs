/*
 * Maps ReportDefinitionUser to the ReportDefinitionUsers table. ReportDefinitionId and UserId are
 * stored as plain columns; no relationship or required rule is declared here, and the three
 * tracking-related properties are ignored.
 */
using System.Data.Entity.ModelConfiguration;
using SYTAREX.Resources;

namespace SYTAREX.Domain.Mapping
{
    public class ReportDefinitionUserMap : EntityTypeConfiguration<ReportDefinitionUser>
    {
        public ReportDefinitionUserMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);


            // Table & Column Mappings
            this.ToTable("ReportDefinitionUsers");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.ReportDefinitionId).HasColumnName("ReportDefinitionId");
            this.Property(t => t.UserId).HasColumnName("UserId");

            // Ignores
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
