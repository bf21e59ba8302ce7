/*
 * Maps NetProtect to the NetProtects table with Id as key and Name and Description required, and
 * keeps each other column under its property name. Three tracking properties stay out of the
 * model. Its items and users are linked from the NetProtectItem and NetProtectUser configurations,
 * which define the foreign keys back to this entity.
 */
using System.Data.Entity.ModelConfiguration;

namespace SYTAREX.Domain.Mapping
{
    public class NetProtectMap : EntityTypeConfiguration<NetProtect>
    {
        public NetProtectMap()
        {
            // Primary Key
            HasKey(t => t.Id);

            // Properties
            Property(t => t.Name)
                .IsRequired();

            // Because both Name and Description are required, EF validation rejects a save of any
            // NetProtect whose Name or Description is null before any SQL is sent.
            Property(t => t.Description)
                .IsRequired();

            // Table & Column Mappings
            ToTable("NetProtects");
            Property(t => t.Id).HasColumnName("Id");
            Property(t => t.Name).HasColumnName("Name");
            Property(t => t.Description).HasColumnName("Description");
            // The Positive and Negative groups each map, for quantity and then for flow, a Check
            // column, an absolute Deviation and a DeviationPercent; the two groups mirror each
            // other column for column.
            Property(t => t.PositiveQuantityCheck).HasColumnName("PositiveQuantityCheck");
            Property(t => t.PositiveQuantityDeviation).HasColumnName("PositiveQuantityDeviation");
            Property(t => t.PositiveQuantityDeviationPercent).HasColumnName("PositiveQuantityDeviationPercent");
            Property(t => t.PositiveFlowCheck).HasColumnName("PositiveFlowCheck");
            Property(t => t.PositiveFlowDeviation).HasColumnName("PositiveFlowDeviation");
            Property(t => t.PositiveFlowDeviationPercent).HasColumnName("PositiveFlowDeviationPercent");
            Property(t => t.AccessId).HasColumnName("AccessId");
            Property(t => t.CheckEvery).HasColumnName("CheckEvery");
            Property(t => t.NumberOfChecks).HasColumnName("NumberOfChecks");
            Property(t => t.LastCheckTime).HasColumnName("LastCheckTime");
            Property(t => t.RemainNumberOfChecks).HasColumnName("RemainNumberOfChecks");
            Property(t => t.Status).HasColumnName("Status");
            Property(t => t.NegativeQuantityCheck).HasColumnName("NegativeQuantityCheck");
            Property(t => t.NegativeQuantityDeviation).HasColumnName("NegativeQuantityDeviation");
            Property(t => t.NegativeQuantityDeviationPercent).HasColumnName("NegativeQuantityDeviationPercent");
            Property(t => t.NegativeFlowCheck).HasColumnName("NegativeFlowCheck");
            Property(t => t.NegativeFlowDeviation).HasColumnName("NegativeFlowDeviation");
            Property(t => t.NegativeFlowDeviationPercent).HasColumnName("NegativeFlowDeviationPercent");
            Property(t => t.Active).HasColumnName("Active");
            Property(t => t.WaitForSampleTime).HasColumnName("WaitForSampleTime");
            Property(t => t.TimeStamp).HasColumnName("TimeStamp");

            // Ignored Properties
            Ignore(t => t.Validation);
            Ignore(t => t.TrackingState);
            Ignore(t => t.ModifiedProperties);
        }
    }
}
