/*
 * Tells Entity Framework 6 how the FieldUnitType entity maps to the FieldUnitTypes table. The
 * constructor sets the key, turns off store-generated key values, marks Name, Description and
 * Image as required, names a column for each persisted property, and excludes three properties.
 * Most columns come in _Min and _Max pairs, and each one is mapped independently by name.
 */
using SYTAREX.Domain;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    /// <summary>
    /// All configuration happens in the constructor. Settings made in separate calls for the same
    /// property add up, so Name ends up required, at most 50 characters, and stored in the Name
    /// column.
    /// </summary>
    public class FieldUnitTypeMap : EntityTypeConfiguration<FieldUnitType>
    {
        // Primary Key
        public FieldUnitTypeMap()
        {
			// Id is the sole key, and each FieldUnitType row is identified by it.
			this.HasKey(t => t.Id);


			// With DatabaseGeneratedOption.None the database does not assign Id, so the
			// application must set it before insert. If two new objects carry the same Id, the
			// insert fails with a key violation, and an unset Id is sent as the type's default
			// value.
			this.Property( t => t.Id )
              .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Name must not be null and may hold at most 50 characters; breaking either rule makes
            // SaveChanges fail validation.
            this.Property(t => t.Name)
              .IsRequired()
              .HasMaxLength(50);

            // Description and Image have no length cap here but are NOT NULL, so a new row must
            // supply both.
            this.Property(t => t.Description)
              .IsRequired();

            this.Property(t => t.Image)
              .IsRequired();


			// Fixes the table name regardless of EF's default pluralization.
			this.ToTable("FieldUnitTypes");

			
			// Column names repeat the property names. Spelling them out keeps the schema stable if
			// a property is renamed.
			this.Property(t => t.Id)
              .HasColumnName("Id");

			this.Property(t => t.Name)
              .HasColumnName("Name");

			this.Property(t => t.Description)
              .HasColumnName("Description");

			// This mapping does not check that a _Min value is at most its matching _Max. Each
			// bound is stored as given, so any ordering rule between them is not enforced by this
			// configuration.
			this.Property(t => t.AreaRange_Min)
              .HasColumnName("AreaRange_Min");

			this.Property(t => t.AreaRange_Max)
              .HasColumnName("AreaRange_Max");

			this.Property(t => t.AddressRange_Min)
              .HasColumnName("AddressRange_Min");

			this.Property(t => t.AddressRange_Max)
              .HasColumnName("AddressRange_Max");

			this.Property(t => t.InputRange_Min)
              .HasColumnName("InputRange_Min");

			this.Property(t => t.InputRange_Max)
              .HasColumnName("InputRange_Max");

			this.Property(t => t.OutputRange_Min)
              .HasColumnName("OutputRange_Min");

			this.Property(t => t.OutputRange_Max)
              .HasColumnName("OutputRange_Max");

			this.Property(t => t.InternalConditionRange_Min)
              .HasColumnName("InternalConditionRange_Min");

			this.Property(t => t.InternalConditionRange_Max)
              .HasColumnName("InternalConditionRange_Max");

			this.Property(t => t.ExternalConditionRange_Min)
              .HasColumnName("ExternalConditionRange_Min");

			this.Property(t => t.ExternalConditionRange_Max)
              .HasColumnName("ExternalConditionRange_Max");

			this.Property(t => t.LogicalConditionRange_Min)
              .HasColumnName("LogicalConditionRange_Min");

			this.Property(t => t.LogicalConditionRange_Max)
              .HasColumnName("LogicalConditionRange_Max");

			this.Property(t => t.CropRange_Min)
              .HasColumnName("CropRange_Min");

			this.Property(t => t.CropRange_Max)
              .HasColumnName("CropRange_Max");

			this.Property(t => t.LineRange_Min)
              .HasColumnName("LineRange_Min");

			this.Property(t => t.LineRange_Max)
              .HasColumnName("LineRange_Max");

			this.Property(t => t.SlotRange_Min)
              .HasColumnName("SlotRange_Min");

			this.Property(t => t.SlotRange_Max)
              .HasColumnName("SlotRange_Max");

			this.Property(t => t.SlotExpansionRange_Min)
              .HasColumnName("SlotExpansionRange_Min");

			this.Property(t => t.SlotExpansionRange_Max)
              .HasColumnName("SlotExpansionRange_Max");

			this.Property(t => t.ProgramRange_Min)
              .HasColumnName("ProgramRange_Min");

			this.Property(t => t.ProgramRange_Max)
              .HasColumnName("ProgramRange_Max");

			this.Property(t => t.SlaveRange_Min)
              .HasColumnName("SlaveRange_Min");

			this.Property(t => t.SlaveRange_Max)
              .HasColumnName("SlaveRange_Max");

			this.Property(t => t.ImpactRange_Min)
              .HasColumnName("ImpactRange_Min");

			this.Property(t => t.ImpactRange_Max)
              .HasColumnName("ImpactRange_Max");

			this.Property(t => t.MeterRange_Min)
              .HasColumnName("MeterRange_Min");

			this.Property(t => t.MeterRange_Max)
              .HasColumnName("MeterRange_Max");

			this.Property(t => t.FertPumpRange_Min)
              .HasColumnName("FertPumpRange_Min");

			this.Property(t => t.FertPumpRange_Max)
              .HasColumnName("FertPumpRange_Max");

			this.Property(t => t.FertFarmRange_Min)
              .HasColumnName("FertFarmRange_Min");

			this.Property(t => t.FertFarmRange_Max)
              .HasColumnName("FertFarmRange_Max");

			this.Property(t => t.FilterProgramRange_Min)
              .HasColumnName("FilterProgramRange_Min");

			this.Property(t => t.FilterProgramRange_Max)
              .HasColumnName("FilterProgramRange_Max");

			this.Property(t => t.FilterValveRange_Min)
              .HasColumnName("FilterValveRange_Min");

			this.Property(t => t.FilterValveRange_Max)
              .HasColumnName("FilterValveRange_Max");

			this.Property(t => t.GroupRange_Min)
              .HasColumnName("GroupRange_Min");

			this.Property(t => t.GroupRange_Max)
              .HasColumnName("GroupRange_Max");

			this.Property(t => t.AIRange_Min)
              .HasColumnName("AIRange_Min");

			this.Property(t => t.AIRange_Max)
              .HasColumnName("AIRange_Max");

			this.Property(t => t.AORange_Min)
              .HasColumnName("AORange_Min");

			this.Property(t => t.AORange_Max)
              .HasColumnName("AORange_Max");

			this.Property(t => t.VirtualAIRange_Min)
              .HasColumnName("VirtualAIRange_Min");

			this.Property(t => t.VirtualAIRange_Max)
              .HasColumnName("VirtualAIRange_Max");

			this.Property(t => t.VirtualCounterInOutRange_Min)
              .HasColumnName("VirtualCounterInOutRange_Min");

			this.Property(t => t.VirtualCounterInOutRange_Max)
              .HasColumnName("VirtualCounterInOutRange_Max");

			this.Property(t => t.VirtualCounterRange_Min)
              .HasColumnName("VirtualCounterRange_Min");

			this.Property(t => t.VirtualCounterRange_Max)
              .HasColumnName("VirtualCounterRange_Max");

			this.Property(t => t.FertValveRange_Min)
              .HasColumnName("FertValveRange_Min");

			this.Property(t => t.FertValveRange_Max)
              .HasColumnName("FertValveRange_Max");

			this.Property(t => t.ReportMeterRange_Min)
              .HasColumnName("ReportMeterRange_Min");

			this.Property(t => t.ReportMeterRange_Max)
              .HasColumnName("ReportMeterRange_Max");

			// Image is set apart from the range pairs; its required facet comes from the call near
			// the top of the constructor.
			this.Property(t => t.Image)
              .HasColumnName("Image");

			this.Property(t => t.VirtualAIInOutRange_Min)
              .HasColumnName("VirtualAIInOutRange_Min");

			this.Property(t => t.VirtualAIInOutRange_Max)
              .HasColumnName("VirtualAIInOutRange_Max");

			// SlotType is a single column among the paired bounds and has no _Min or _Max partner.
			this.Property(t => t.SlotType)
              .HasColumnName("SlotType");

			this.Property(t => t.ProgramValveRange_Min)
              .HasColumnName("ProgramValveRange_Min");

			this.Property(t => t.ProgramValveRange_Max)
              .HasColumnName("ProgramValveRange_Max");

			this.Property(t => t.ProgramFertRange_Min)
              .HasColumnName("ProgramFertRange_Min");

			this.Property(t => t.ProgramFertRange_Max)
              .HasColumnName("ProgramFertRange_Max");


			// These three properties are kept out of the model, so they are neither persisted nor
			// read back. This mirrors the exclusions in FieldUnitMap.
			this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
