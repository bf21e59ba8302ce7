/*
 * Configures how Entity Framework stores irrigation groups in the IrrigationGroups table. The
 * constructor makes Id the key and Name a required field of at most 50 characters. It maps each
 * listed property to a column with the same name and leaves three members out of the model. No
 * relationship is declared here, because IrrigationProgramMap links each program to its group
 * through a required IrrigationGroupId.
 */
using SYTAREX.Domain;
using System.Data.Entity.ModelConfiguration;
using TrackableEntities;

namespace SYTAREX.Domain.Mapping
{
    public class IrrigationGroupMap : EntityTypeConfiguration<IrrigationGroup>
    {
        public IrrigationGroupMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("IrrigationGroups");
            // Each column name equals its property name, which EF would also infer by convention;
            // naming it explicitly keeps the table schema fixed even if a property is renamed.
            this.Property(t => t.Id).HasColumnName("Id");
            // FieldUnitId is only a scalar column here; this class configures no navigation or
            // foreign-key constraint for it.
            this.Property(t => t.FieldUnitId).HasColumnName("FieldUnitId");
            this.Property(t => t.Group_Status).HasColumnName("Group_Status");
            this.Property(t => t.CurrentProgram).HasColumnName("CurrentProgram");
            this.Property(t => t.FirstProgram).HasColumnName("FirstProgram");
            this.Property(t => t.StartTime).HasColumnName("StartTime");
            this.Property(t => t.StopTime).HasColumnName("StopTime");
            this.Property(t => t.StartCondCheck).HasColumnName("StartCondCheck");
            this.Property(t => t.StartCondElement).HasColumnName("StartCondElement");
            this.Property(t => t.StartCondElementType).HasColumnName("StartCondElementType");
            this.Property(t => t.WaitCondCheck).HasColumnName("WaitCondCheck");
            this.Property(t => t.WaitCondElement).HasColumnName("WaitCondElement");
            this.Property(t => t.WaitCondElementType).HasColumnName("WaitCondElementType");
            this.Property(t => t.StopCondCheck).HasColumnName("StopCondCheck");
            this.Property(t => t.StopCondElement).HasColumnName("StopCondElement");
            this.Property(t => t.StopCondElementType).HasColumnName("StopCondElementType");
            this.Property(t => t.DayInterval).HasColumnName("DayInterval");
            this.Property(t => t.IrrigationDays).HasColumnName("IrrigationDays");
            this.Property(t => t.NumberOfCycles).HasColumnName("NumberOfCycles");
            this.Property(t => t.IntervalBetweenCycles).HasColumnName("IntervalBetweenCycles");
            this.Property(t => t.RemainingDays).HasColumnName("RemainingDays");
            this.Property(t => t.NextStartTime).HasColumnName("NextStartTime");
            this.Property(t => t.ReadyStartTime).HasColumnName("ReadyStartTime");
            this.Property(t => t.ActionOnCommFail).HasColumnName("ActionOnCommFail");
            this.Property(t => t.IntervalType).HasColumnName("IntervalType");
            this.Property(t => t.GroupSuspend).HasColumnName("GroupSuspend");
            this.Property(t => t.HasPendingIrrigateRemaining).HasColumnName("HasPendingIrrigateRemaining");
            this.Property(t => t.InPendingIrrigateRemaining).HasColumnName("InPendingIrrigateRemaining");
            this.Property(t => t.InternalNumber).HasColumnName("InternalNumber");
            this.Property(t => t.AccessId).HasColumnName("AccessId");
            // Name gets its column name here, while its required and 50-character rules come from
            // the Properties section above, so a 51-character name fails EF validation before it
            // reaches the database.
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.IsBurst).HasColumnName("IsBurst");
            this.Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            this.Property(t => t.LastSample).HasColumnName("LastSample");
            this.Property(t => t.RemainingCycles).HasColumnName("RemainingCycles");
            this.Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            this.Property(t => t.WaitClosingDelay).HasColumnName("WaitClosingDelay");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Relationships
            this.Ignore(t => t.Validation);
            // TrackingState and ModifiedProperties belong to TrackableEntities' client-side change
            // tracking; ignoring them keeps EF from adding them to the table schema.
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);

        }
    }
}
