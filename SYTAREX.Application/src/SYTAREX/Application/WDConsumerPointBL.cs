/*
 * Static metadata for consumer points: status filter ids, numbers for the record's fields, and the
 * names of the live values kept for each point. There is no logic here, and both name collections
 * are public static fields that any caller can change.
 */
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDConsumerPointBL
    {
        /// <summary>
        /// Status filters are numbered from 1, so no member has the value 0.
        /// </summary>
        public enum FilterId
        {
            OK = 1,
            InCommFail = 2,
            InFailure = 3,
            Disabled = 4
        }

        /// <summary>
        /// Field numbers run 1 to 15, then jump to 30, 31 and 32 for LastUpdate, TimeStamp and
        /// LastSample.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            Disable = 4,
            MainLineId = 5,
            UserId = 6,
            WDDistNodeId = 7,
            PlotNumber = 8,
            RestrictAllocationTime = 9,
            RestrictAllocationDays = 10,
            RestrictAllocationStartHour = 11,
            RestrictAllocationEndHour = 12,
            Latitude = 13,
            Longitude = 14,
            Zoom = 15,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,

        }

        /// <summary>
        /// There are thirty-four names: LastUpdate, ActualFlow and the two fault flags, then the
        /// quota, allocations and actual consumption for each of the daily, weekly, monthly, annual
        /// and custom periods, each followed by its price.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate", "ActualFlow", "CommFail", "Failure", "DailyQuota", "DailyQuotaPrice", "DailyAllocations", "DailyAllocationsPrice", "DailyActualConsumption", "DailyActualConsumptionPrice", "WeeklyQuota", "WeeklyQuotaPrice", "WeeklyAllocations", "WeeklyAllocationsPrice", "WeeklyActualConsumption", "WeeklyActualConsumptionPrice", "MonthlyQuota", "MonthlyQuotaPrice", "MonthlyAllocations", "MonthlyAllocationsPrice", "MonthlyActualConsumption", "MonthlyActualConsumptionPrice", "AnnuallyQuota", "AnnuallyQuotaPrice", "AnnuallyAllocations", "AnnuallyAllocationsPrice", "AnnuallyActualConsumption", "AnnuallyActualConsumptionPrice", "CustomPeriodQuota", "CustomPeriodQuotaPrice", "CustomPeriodAllocations", "CustomPeriodAllocationsPrice", "CustomPeriodActualConsumption", "CustomPeriodActualConsumptionPrice" };
        /// <summary>
        /// Holds the same names in the same order as the list above, but as a separate array, so an
        /// edit to one does not reach the other.
        /// </summary>
        public static string[] RuntimeProperties = { "LastUpdate", "ActualFlow", "CommFail", "Failure", "DailyQuota", "DailyQuotaPrice", "DailyAllocations", "DailyAllocationsPrice", "DailyActualConsumption", "DailyActualConsumptionPrice", "WeeklyQuota", "WeeklyQuotaPrice", "WeeklyAllocations", "WeeklyAllocationsPrice", "WeeklyActualConsumption", "WeeklyActualConsumptionPrice", "MonthlyQuota", "MonthlyQuotaPrice", "MonthlyAllocations", "MonthlyAllocationsPrice", "MonthlyActualConsumption", "MonthlyActualConsumptionPrice", "AnnuallyQuota", "AnnuallyQuotaPrice", "AnnuallyAllocations", "AnnuallyAllocationsPrice", "AnnuallyActualConsumption", "AnnuallyActualConsumptionPrice", "CustomPeriodQuota", "CustomPeriodQuotaPrice", "CustomPeriodAllocations", "CustomPeriodAllocationsPrice", "CustomPeriodActualConsumption", "CustomPeriodActualConsumptionPrice" };


    }


}
