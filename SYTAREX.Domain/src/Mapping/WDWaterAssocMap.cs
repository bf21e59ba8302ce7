// ReSharper disable ArrangeThisQualifier
// ReSharper disable DoNotCallOverridableMethodsInConstructor
namespace SYTAREX.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Configures how Entity Framework 6 stores WDWaterAssoc in the WDWaterAssocs table, with Id as
    /// key and every persisted property given an explicit column name equal to its own. The mapped
    /// columns hold contact details, unit settings and limits on requests and alerts. They also
    /// hold counts of water sources, distribution nodes and consumer points, and the same
    /// five-period quota, allocation and consumption figures used for distribution nodes. Three
    /// properties are kept out of the model. No relationship is configured in this map.
    /// </summary>
    public class WDWaterAssocMap : EntityTypeConfiguration<WDWaterAssoc>
    {
        /// <summary>
        /// As with the other maps, the constructor is the only place these rules are set, and EF
        /// reads them once when the model is built.
        /// </summary>
        public WDWaterAssocMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("WDWaterAssocs");
            // Id is the key from HasKey above; this line only fixes its column name.
            this.Property(t => t.Id).HasColumnName("Id");
            // LastUpdate, PendingRequest and TimeStamp are plain columns; none is configured here
            // as a concurrency token.
            this.Property(t => t.LastUpdate).HasColumnName("LastUpdate");
            this.Property(t => t.PendingRequest).HasColumnName("PendingRequest");
            // Renaming any property in code keeps its old column as long as the string on its line
            // is left unchanged.
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            // AccessId and UserId are stored as plain values; no navigation or foreign key is
            // declared for them here, so the database schema from this map does not tie them to
            // other tables.
            this.Property(t => t.AccessId).HasColumnName("AccessId");
            this.Property(t => t.UserId).HasColumnName("UserId");
            this.Property(t => t.TimeStamp).HasColumnName("TimeStamp");
            // Contact fields are mapped without length or required settings, so EF's conventions
            // for their types decide nullability and size.
            this.Property(t => t.Address).HasColumnName("Address");
            this.Property(t => t.Email).HasColumnName("Email");
            this.Property(t => t.WebSite).HasColumnName("WebSite");
            this.Property(t => t.Phone).HasColumnName("Phone");
            this.Property(t => t.Fax).HasColumnName("Fax");
            // If the unit properties are enums, EF6 stores their underlying integer values.
            // Reordering or renumbering enum members would then change the meaning of rows already
            // saved.
            this.Property(t => t.WaterVolumeUnit).HasColumnName("WaterVolumeUnit");
            this.Property(t => t.FlowUnit).HasColumnName("FlowUnit");
            this.Property(t => t.AreaUnit).HasColumnName("AreaUnit");
            // The request limits are stored as separate columns; nothing in this map relates
            // MaxReqTime to MaxReqTimeType or MaxReqPeriod, so keeping them consistent is left to
            // the code that sets them.
            this.Property(t => t.MaxReqTime).HasColumnName("MaxReqTime");
            this.Property(t => t.MaxReqQuantity).HasColumnName("MaxReqQuantity");
            this.Property(t => t.MaxReqDepth).HasColumnName("MaxReqDepth");
            this.Property(t => t.MaxReqTimeType).HasColumnName("MaxReqTimeType");
            this.Property(t => t.MaxReqPeriod).HasColumnName("MaxReqPeriod");
            // Daily, weekly and monthly request counts each have their own column, so a limit for
            // one period does not constrain the others at the storage level.
            this.Property(t => t.MaxReqCountDay).HasColumnName("MaxReqCountDay");
            this.Property(t => t.MaxReqCountWeek).HasColumnName("MaxReqCountWeek");
            this.Property(t => t.MaxReqCountMonth).HasColumnName("MaxReqCountMonth");
            // The exceed actions and the two warning values are stored as given; this map applies
            // no range or ordering check between WaterQuotaExceedWarning1 and
            // WaterQuotaExceedWarning2.
            this.Property(t => t.WaterFlowExceedAction).HasColumnName("WaterFlowExceedAction");
            this.Property(t => t.WaterQuotaExceedAction).HasColumnName("WaterQuotaExceedAction");
            this.Property(t => t.WaterQuotaExceedWarning1).HasColumnName("WaterQuotaExceedWarning1");
            this.Property(t => t.WaterQuotaExceedWarning2).HasColumnName("WaterQuotaExceedWarning2");
            this.Property(t => t.WaterUnopenAlertMin).HasColumnName("WaterUnopenAlertMin");
            // Alert thresholds for leaks and unopened valves are plain columns read back exactly
            // as saved.
            this.Property(t => t.WaterLeakAlertQuantity).HasColumnName("WaterLeakAlertQuantity");
            this.Property(t => t.WaterUnopenAlertMin).HasColumnName("WaterUnopenAlertMin");
            // HighFlowExceedPercent and HighFlowWaitTime are stored independently; any percent
            // range is not enforced by this mapping.
            this.Property(t => t.HighFlowExceedPercent).HasColumnName("HighFlowExceedPercent");
            this.Property(t => t.HighFlowWaitTime).HasColumnName("HighFlowWaitTime");
            // The decimal-digit settings only record how many digits to use; the columns they
            // describe are not changed by them in the database.
            this.Property(t => t.FlowDecimalDigits).HasColumnName("FlowDecimalDigits");
            this.Property(t => t.AreaDecimalDigits).HasColumnName("AreaDecimalDigits");
            this.Property(t => t.WaterVolumeDecimalDigits).HasColumnName("WaterVolumeDecimalDigits");
            // OngoingWeekDefault and OngoingWeekMax are separate columns, and nothing here stops a
            // default larger than the maximum from being saved.
            this.Property(t => t.OngoingWeekDefault).HasColumnName("OngoingWeekDefault");
            this.Property(t => t.OngoingWeekMax).HasColumnName("OngoingWeekMax");
            // The counts of water sources, distribution nodes and consumer points are stored
            // values; EF does not derive them from related rows, because this map declares no
            // relationships.
            this.Property(t => t.WaterSourcesCount).HasColumnName("WaterSourcesCount");
            this.Property(t => t.DisabledWaterSources).HasColumnName("DisabledWaterSources");
            this.Property(t => t.WaterSourcesInCommFail).HasColumnName("WaterSourcesInCommFail");
            this.Property(t => t.WaterSourcesInFailure).HasColumnName("WaterSourcesInFailure");
            this.Property(t => t.DistributionNodesCount).HasColumnName("DistributionNodesCount");
            this.Property(t => t.DisabledDistributionNodes).HasColumnName("DisabledDistributionNodes");
            this.Property(t => t.DistributionNodesInCommFail).HasColumnName("DistributionNodesInCommFail");
            this.Property(t => t.DistributionNodesInFailure).HasColumnName("DistributionNodesInFailure");
            this.Property(t => t.ConsumerPointsCount).HasColumnName("ConsumerPointsCount");
            this.Property(t => t.DisabledConsumerPoints).HasColumnName("DisabledConsumerPoints");
            this.Property(t => t.ConsumerPointsInCommFail).HasColumnName("ConsumerPointsInCommFail");
            this.Property(t => t.ConsumerPointsInFailure).HasColumnName("ConsumerPointsInFailure");
            // ActualFlow and the period figures follow the same layout as for distribution nodes:
            // five periods, each with Quota, Allocations and ActualConsumption plus a Price for
            // each, giving 30 columns.
            this.Property(t => t.ActualFlow).HasColumnName("ActualFlow");
            this.Property(t => t.DailyQuota).HasColumnName("DailyQuota");
            this.Property(t => t.DailyQuotaPrice).HasColumnName("DailyQuotaPrice");
            this.Property(t => t.DailyAllocations).HasColumnName("DailyAllocations");
            this.Property(t => t.DailyAllocationsPrice).HasColumnName("DailyAllocationsPrice");
            this.Property(t => t.DailyActualConsumption).HasColumnName("DailyActualConsumption");
            this.Property(t => t.DailyActualConsumptionPrice).HasColumnName("DailyActualConsumptionPrice");
            this.Property(t => t.WeeklyQuota).HasColumnName("WeeklyQuota");
            this.Property(t => t.WeeklyQuotaPrice).HasColumnName("WeeklyQuotaPrice");
            this.Property(t => t.WeeklyAllocations).HasColumnName("WeeklyAllocations");
            this.Property(t => t.WeeklyAllocationsPrice).HasColumnName("WeeklyAllocationsPrice");
            this.Property(t => t.WeeklyActualConsumption).HasColumnName("WeeklyActualConsumption");
            this.Property(t => t.WeeklyActualConsumptionPrice).HasColumnName("WeeklyActualConsumptionPrice");
            this.Property(t => t.MonthlyQuota).HasColumnName("MonthlyQuota");
            this.Property(t => t.MonthlyQuotaPrice).HasColumnName("MonthlyQuotaPrice");
            this.Property(t => t.MonthlyAllocations).HasColumnName("MonthlyAllocations");
            this.Property(t => t.MonthlyAllocationsPrice).HasColumnName("MonthlyAllocationsPrice");
            this.Property(t => t.MonthlyActualConsumption).HasColumnName("MonthlyActualConsumption");
            this.Property(t => t.MonthlyActualConsumptionPrice).HasColumnName("MonthlyActualConsumptionPrice");
            this.Property(t => t.AnnuallyQuota).HasColumnName("AnnuallyQuota");
            this.Property(t => t.AnnuallyQuotaPrice).HasColumnName("AnnuallyQuotaPrice");
            this.Property(t => t.AnnuallyAllocations).HasColumnName("AnnuallyAllocations");
            this.Property(t => t.AnnuallyAllocationsPrice).HasColumnName("AnnuallyAllocationsPrice");
            this.Property(t => t.AnnuallyActualConsumption).HasColumnName("AnnuallyActualConsumption");
            this.Property(t => t.AnnuallyActualConsumptionPrice).HasColumnName("AnnuallyActualConsumptionPrice");
            // The custom-period block is the last of the five; adding a period means adding six
            // matching lines like these.
            this.Property(t => t.CustomPeriodQuota).HasColumnName("CustomPeriodQuota");
            this.Property(t => t.CustomPeriodQuotaPrice).HasColumnName("CustomPeriodQuotaPrice");
            this.Property(t => t.CustomPeriodAllocations).HasColumnName("CustomPeriodAllocations");
            this.Property(t => t.CustomPeriodAllocationsPrice).HasColumnName("CustomPeriodAllocationsPrice");
            this.Property(t => t.CustomPeriodActualConsumption).HasColumnName("CustomPeriodActualConsumption");
            this.Property(t => t.CustomPeriodActualConsumptionPrice).HasColumnName("CustomPeriodActualConsumptionPrice");

            // These three properties get no columns and are never loaded or saved. Removing an
            // Ignore call makes EF try to map that property when the model is built.
            this.Ignore(t => t.Validation);
            this.Ignore(t => t.TrackingState);
            this.Ignore(t => t.ModifiedProperties);
        }
    }
}
