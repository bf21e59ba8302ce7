/*
 * Configures how Entity Framework stores a program's fertilizer settings in the
 * IrrigationProgramFerts table. Each row is keyed on Id and belongs to exactly one
 * IrrigationProgram through IrrigationProgramId. The quantity, flow and remaining-amount values
 * are plain columns named after their properties.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class IrrigationProgramFertMap : EntityTypeConfiguration<IrrigationProgramFert>
    {
        public IrrigationProgramFertMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("IrrigationProgramFerts");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.IrrigationProgramId).HasColumnName("IrrigationProgramId");
            this.Property(t => t.FertPumpId).HasColumnName("FertPumpId");
            this.Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            this.Property(t => t.PreFertWater).HasColumnName("PreFertWater");
            this.Property(t => t.PostFertWater).HasColumnName("PostFertWater");
            this.Property(t => t.OrgPreFertWater).HasColumnName("OrgPreFertWater");
            this.Property(t => t.FertBasis).HasColumnName("FertBasis");
            this.Property(t => t.FieldIrrigationBasis).HasColumnName("FieldIrrigationBasis");
            this.Property(t => t.FertType).HasColumnName("FertType");
            this.Property(t => t.FertQuantity).HasColumnName("FertQuantity");
            this.Property(t => t.OrgFertQuantity).HasColumnName("OrgFertQuantity");
            this.Property(t => t.RemainingFert).HasColumnName("RemainingFert");
            this.Property(t => t.RemainingPreFert).HasColumnName("RemainingPreFert");
            this.Property(t => t.FertFlow).HasColumnName("FertFlow");
            this.Property(t => t.ForceSendQuantities).HasColumnName("ForceSendQuantities");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.WaterFertRatio).HasColumnName("WaterFertRatio");
            this.Property(t => t.LiterPerDunam).HasColumnName("LiterPerDunam");
            this.Property(t => t.FertDebt).HasColumnName("FertDebt");

            // Relationships
            this.Ignore(t => t.Validation);
            // These members are excluded from the model, so they have no columns, and after a save
            // and reload they hold their default values.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

            // This sets up a required one-to-many link, so IrrigationProgramId cannot be null and
            // must match an existing IrrigationProgram. For example, a fert row with
            // IrrigationProgramId 7 is gathered into the IrrigationProgramFerts collection of the
            // program whose Id is 7.
            this.HasRequired(t => t.IrrigationProgram)
                .WithMany(t => t.IrrigationProgramFerts)
                .HasForeignKey(d => d.IrrigationProgramId);

        }
    }
}
