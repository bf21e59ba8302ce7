/*
 * Configures how Entity Framework stores a program's valve outputs in the IrrigationProgramValves
 * table. Rows are keyed on Id, and the output, delay and accumulation values are plain columns
 * named after their properties.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class IrrigationProgramValveMap : EntityTypeConfiguration<IrrigationProgramValve>
    {
        public IrrigationProgramValveMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("IrrigationProgramValves");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.IrrigationProgramId).HasColumnName("IrrigationProgramId");
            this.Property(t => t.OutputId).HasColumnName("OutputId");
            this.Property(t => t.OutputType).HasColumnName("OutputType");
            this.Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            this.Property(t => t.AccumulateWater).HasColumnName("AccumulateWater");
            this.Property(t => t.AccumuateFert).HasColumnName("AccumuateFert");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.OpenDelay).HasColumnName("OpenDelay");
            this.Property(t => t.CloseDelay).HasColumnName("CloseDelay");

            // Relationships
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

            // Each valve row must reference an existing IrrigationProgram through a non-null
            // IrrigationProgramId, and EF gathers rows that share that value into the program's
            // IrrigationProgramValves collection.
            this.HasRequired(t => t.IrrigationProgram)
                .WithMany(t => t.IrrigationProgramValves)
                .HasForeignKey(d => d.IrrigationProgramId);

        }
    }
}
