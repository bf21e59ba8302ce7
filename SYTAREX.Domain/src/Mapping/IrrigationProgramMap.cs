/*
 * Configures how Entity Framework stores irrigation programs in the IrrigationPrograms table. The
 * constructor keys rows on Id, requires Name and Description, maps each listed property to a
 * column with the same name, and excludes three members from the model. It also ties each program
 * to one IrrigationGroup through IrrigationGroupId. IrrigationProgramFertMap and
 * IrrigationProgramValveMap tie fert and valve rows back to a program, which gives a hierarchy
 * running from group to program to fert and valve rows.
 */
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class IrrigationProgramMap : EntityTypeConfiguration<IrrigationProgram>
    {
        public IrrigationProgramMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired();

            // Description is required as well, so a program with a null description is rejected on
            // save, just like one with a null name.
            this.Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            this.ToTable("IrrigationPrograms");
            // Column names match property names one to one; the explicit calls fix the schema to
            // these names, whatever EF's naming conventions would produce.
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.IrrigationGroupId).HasColumnName("IrrigationGroupId");
            this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            this.Property(t => t.Program_Status).HasColumnName("Program_Status");
            this.Property(t => t.NextProgram).HasColumnName("NextProgram");
            // MainLineId, like FieldUnitId, is only a scalar column here; this class configures no
            // relationship or constraint for it.
            this.Property(t => t.MainLineId).HasColumnName("MainLineId");
            this.Property(t => t.WaterValvesListIndex).HasColumnName("WaterValvesListIndex");
            this.Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            this.Property(t => t.FertValvesListIndex).HasColumnName("FertValvesListIndex");
            this.Property(t => t.IrrigationBasis).HasColumnName("IrrigationBasis");
            this.Property(t => t.FieldIrrigationBasis).HasColumnName("FieldIrrigationBasis");
            this.Property(t => t.WaterQuantity).HasColumnName("WaterQuantity");
            this.Property(t => t.ExpectedFlow).HasColumnName("ExpectedFlow");
            this.Property(t => t.PostFert).HasColumnName("PostFert");
            this.Property(t => t.Active).HasColumnName("Active");
            this.Property(t => t.IsBurst).HasColumnName("IsBurst");
            this.Property(t => t.StopIrrUnopenFert).HasColumnName("StopIrrUnopenFert");
            this.Property(t => t.SupportFertFactor).HasColumnName("SupportFertFactor");
            this.Property(t => t.ActualFlow).HasColumnName("ActualFlow");
            this.Property(t => t.RemainingWater).HasColumnName("RemainingWater");
            this.Property(t => t.ActualFactor).HasColumnName("ActualFactor");
            this.Property(t => t.ProgramStopTime).HasColumnName("ProgramStopTime");
            this.Property(t => t.HighFlowPercent).HasColumnName("HighFlowPercent");
            this.Property(t => t.LowFlowPercent).HasColumnName("LowFlowPercent");
            this.Property(t => t.LowFlowDelay).HasColumnName("LowFlowDelay");
            this.Property(t => t.HighFlowDelay).HasColumnName("HighFlowDelay");
            // These two calls set only the column names for Name and Description; the required
            // rules for both come from the Properties section above.
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.AccessId).HasColumnName("AccessId");
            this.Property(t => t.ProgramStatusFlags).HasColumnName("ProgramStatusFlags");
            this.Property(t => t.IndexInGroup).HasColumnName("IndexInGroup");
            this.Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            this.Property(t => t.LastSample).HasColumnName("LastSample");
            this.Property(t => t.WaterDebt).HasColumnName("WaterDebt");
            this.Property(t => t.BaseQuantity).HasColumnName("BaseQuantity");
            this.Property(t => t.Selected).HasColumnName("Selected");
            this.Property(t => t.PostFertPerPump).HasColumnName("PostFertPerPump");
            this.Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            this.Property(t => t.ForceSendQuantities).HasColumnName("ForceSendQuantities");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            this.Property(t => t.ControlType).HasColumnName("ControlType");
            this.Property(t => t.UserFactor).HasColumnName("UserFactor");
            this.Property(t => t.ActualWaterQuantity).HasColumnName("ActualWaterQuantity");
            this.Property(t => t.CalcRecord).HasColumnName("CalcRecord");
            this.Property(t => t.ExpectedEndOfIrrigation).HasColumnName("ExpectedEndOfIrrigation");
            this.Property(t => t.LastStartTime).HasColumnName("LastStartTime");
            this.Property(t => t.LastFinishTime).HasColumnName("LastFinishTime");
            this.Property(t => t.LastWaterQuantity).HasColumnName("LastWaterQuantity");
            this.Property(t => t.StartWaterQuantity).HasColumnName("StartWaterQuantity");
            this.Property(t => t.SetRemainingQuantities).HasColumnName("SetRemainingQuantities");
            this.Property(t => t.MinWaterQuantity).HasColumnName("MinWaterQuantity");
            this.Property(t => t.MaxWaterQuantity).HasColumnName("MaxWaterQuantity");
            this.Property(t => t.IrrDaysByLastStartTime).HasColumnName("IrrDaysByLastStartTime");
            this.Property(t => t.AccET).HasColumnName("AccET");
            this.Property(t => t.LastRemainWaterSampleTime).HasColumnName("LastRemainWaterSampleTime");
            this.Property(t => t.IrrigationClosingDelay).HasColumnName("IrrigationClosingDelay");
            this.Property(t => t.RemainingCycles).HasColumnName("RemainingCycles");
            this.Property(t => t.ScheduledTasks).HasColumnName("ScheduledTasks");
            this.Property(t => t.NetFertilize).HasColumnName("NetFertilize");

            // Relationships
            this.Ignore(t => t.Validation);
            // The TrackableEntities change-tracking members stay out of the model, so the table
            // needs no columns for them.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

            // This sets up a required one-to-many link to IrrigationGroup, so IrrigationGroupId
            // cannot be null and must match an existing group's Id. For example, a program with
            // IrrigationGroupId 3 is loaded into the IrrigationPrograms collection of group 3.
            // IrrigationGroupMap needs no matching call, because EF needs the relationship
            // configured from only one side.
            this.HasRequired(t => t.IrrigationGroup)
                .WithMany(t => t.IrrigationPrograms)
                .HasForeignKey(d => d.IrrigationGroupId);

        }
    }
}
