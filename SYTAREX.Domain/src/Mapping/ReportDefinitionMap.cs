/*
 * Maps the ReportDefinition entity to the ReportDefinitions table. Name is limited to 50
 * characters, and Name, Description, Definition and Formatting are required. Every persisted
 * property gets an explicit column name, and the three tracking-related properties are ignored.
 */
using System.Data.Entity.ModelConfiguration;
using SYTAREX.Resources;

namespace SYTAREX.Domain.Mapping
{
    public class ReportDefinitionMap : EntityTypeConfiguration<ReportDefinition>
    {
        /// <summary>
        /// A null Name, or one longer than 50 characters, fails validation at SaveChanges with a
        /// DbEntityValidationException.
        /// </summary>
        public ReportDefinitionMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Description, Definition and Formatting are required but have no maximum length, so
            // Code First's default for unconstrained strings applies to them.
            this.Property(t => t.Description)
                .IsRequired();

            this.Property(t => t.Definition)
                .IsRequired();

            this.Property(t => t.Formatting)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("ReportDefinitions");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.ReportType).HasColumnName("ReportType");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.UserId).HasColumnName("UserId");
            this.Property(t => t.Definition).HasColumnName("Definition");
            this.Property(t => t.Formatting).HasColumnName("Formatting");
            this.Property(t => t.Schedule).HasColumnName("Schedule");
            // TimeStamp is a plain column here and is not configured as a concurrency token.
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.ScheduleDone).HasColumnName("ScheduleDone");

            // Ignores
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
