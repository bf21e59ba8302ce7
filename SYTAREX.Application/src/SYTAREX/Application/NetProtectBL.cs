/*
 * Computes the readings a net protection screen shows from a NetProtect and its items, and turns
 * its Status bits into display text. Four total methods sum the last flow or last quantity of the
 * inlet items or of the remaining items. Every deviation method calls two of these totals and
 * subtracts outlet from inlet, either raw (the NoFilter versions) or zeroed unless the check for
 * that sign is on and its limit is set. GetStatusText ranks HasAlarm and HasWarning between two
 * comm-failure bits.
 */
using System.Collections.Generic;

using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class NetProtectBL
    {
        public enum Columns
        {
            /// <summary>
            /// Column numbers come in blocks (4 to 21 settings and limits, 22 to 33 computed
            /// values, then 40, 51, 52 and 61), with gaps between blocks.
            /// </summary>
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            CheckEvery = 4,
            NumberOfChecks = 5,
            Active = 6,
            RemainNumberOfChecks = 7,
            LastCheckTime = 8,
            WaitForSampleTime = 9,
            
            PositiveQuantityCheck = 10,
            PositiveQuantityDeviation = 11,
            PositiveQuantityDeviationPercent = 12,
            PositiveFlowCheck = 13,
            PositiveFlowDeviation = 14,
            PositiveFlowDeviationPercent = 15,
            NegativeQuantityCheck = 16,
            NegativeQuantityDeviation = 17,
            NegativeQuantityDeviationPercent = 18,
            NegativeFlowCheck = 19,
            NegativeFlowDeviation = 20,
            NegativeFlowDeviationPercent = 21,

            FormattedTotalInletQuantity = 22,
            FormattedTotalOutletQuantity = 23,
            FormattedTotalInletFlow = 24,
            FormattedTotalOutletFlow = 25,

            FormattedFlowDev = 26,
            FormattedPercentFlowDev = 27,
            FormattedPercentQuantityDev = 28,
            FormattedQuantityDev = 29,

            FormattedFlowDevNoFilter = 30,
            FormattedPercentFlowDevNoFilter = 31,
            FormattedPercentQuantityDevNoFilter = 32,
            FormattedQuantityDevNoFilter = 33,

            Status = 40,
            
            InletMeters = 51,
            OutletMeters = 52,

            NetProtectUsersList = 61
        }

        public enum FilterId
        {
            Alarms = 1,
            Warnings = 2,
            CommFail = 3,
            NotActive = 4,
            OK = 5
        }

        public enum Properties
        {
            Flow = 0,
            Accumulation = 1
        }

        public enum UserAuthority
        {
            View = 0,
            Operate = 1
        }

        /// <summary>
        /// Any value other than Operate, including an undefined cast, yields the view-only text.
        /// </summary>
        public static string GetUserAuthorization(UserAuthority authority)
        {
            switch (authority)
            {
                case UserAuthority.Operate:
                    return SytarexDictionary.Operate;
                case UserAuthority.View:
                default:
                    return SytarexDictionary.ViewOnly;
            }
        }

        /// <summary>
        /// Adds LastQuantity of every item flagged IsInlet, counting a null reading as 0; a null
        /// NetProtect or item list gives 0 here, not the NaN the deviation methods return. Example:
        /// inlet items reading 40, null and 10 give 50.
        /// </summary>
        public static double GetTotalInletQuantity(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return 0d;

            double d = 0;

            foreach (var npi in np.NetProtectItems)
            {
                if (npi.IsInlet)
                    d += npi.LastQuantity ?? 0;
            }

            return d;
        }

        /// <summary>
        /// Every item whose IsInlet is false counts as outlet, so each item lands on exactly one
        /// side of the balance.
        /// </summary>
        public static double GetTotalOutletQuantity(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return 0d;

            double d = 0;

            foreach (var npi in np.NetProtectItems)
            {
                if (!npi.IsInlet)
                    d += npi.LastQuantity ?? 0;
            }

            return d;
        }

        /// <summary>
        /// Same as the quantity sum but over LastFlow: inlet items reading 3.5 and 1.5 give 5.
        /// </summary>
        public static double GetTotalInletFlow(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return 0d;

            double d = 0;

            foreach (var npi in np.NetProtectItems)
            {
                if (npi.IsInlet)
                    d += npi.LastFlow ?? 0;
            }

            return d;
        }

        public static double GetTotalOutletFlow(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return 0d;

            double d = 0;

            foreach (var npi in np.NetProtectItems)
            {
                if (!npi.IsInlet)
                    d += npi.LastFlow ?? 0;
            }

            return d;
        }

        /// <summary>
        /// NaN on missing input lets a caller tell no data from a zero deviation. The raw
        /// difference is positive when more enters than leaves.
        /// </summary>
        public static double GetFlowDev(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletFlow = GetTotalInletFlow(np);
            var outletFlow = GetTotalOutletFlow(np);

            double flow = inletFlow - outletFlow;

            // A surplus is kept only when PositiveFlowCheck is on and PositiveFlowDeviation is
            // non-zero. Example: inlet 12 and outlet 10 give 2, reported as 0 if either condition
            // fails; once zeroed, the negative test below cannot fire.
            if (flow > 0)
            {
                if (!np.PositiveFlowCheck || np.PositiveFlowDeviation == 0) flow = 0;
            }

            if (flow < 0)
            {
                if (!np.NegativeFlowCheck || np.NegativeFlowDeviation == 0) flow = 0;
            }

            return flow;
        }

        /// <summary>
        /// Percent of inlet flow, truncated toward zero by the int cast: inlet 50 and outlet 45
        /// give 10; inlet 30 and outlet 31 give -3.33, kept as -3. With inlet flow of 0 or below,
        /// the division is skipped and the result stays 0.
        /// </summary>
        public static double GetPercentFlowDev(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletFlow = GetTotalInletFlow(np);
            var outletFlow = GetTotalOutletFlow(np);

            int per = 0;

            if (inletFlow > 0)
                per = (int)((inletFlow - outletFlow) / inletFlow * 100);

            // Unlike GetFlowDev, the percent limit must be above zero, not merely non-zero, for a
            // sign to survive; since each test only zeroes, the order of the two tests does not
            // change the result.
            if (per < 0)
            {
                if (!np.NegativeFlowCheck || np.NegativeFlowDeviationPercent <= 0) per = 0;
            }

            if (per > 0)
            {
                if (!np.PositiveFlowCheck || np.PositiveFlowDeviationPercent <= 0) per = 0;
            }

            return per;
        }

        /// <summary>
        /// Same percent as GetPercentFlowDev without the check and limit gates, so a disabled check
        /// still shows a value.
        /// </summary>
        public static double GetPercentFlowDevNoFilter(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletFlow = GetTotalInletFlow(np);
            var outletFlow = GetTotalOutletFlow(np);

            int per = 0;

            if (inletFlow > 0)
                per = (int)((inletFlow - outletFlow) / inletFlow * 100);

            return per;
        }

        /// <summary>
        /// Quantity counterpart of GetFlowDev: inlet 100 and outlet 120 give -20, kept only if
        /// NegativeQuantityCheck is on and NegativeQuantityDeviation is non-zero.
        /// </summary>
        public static double GetQuantityDev(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletQuantity = GetTotalInletQuantity(np);
            var outletQuantity = GetTotalOutletQuantity(np);

            double quantity = inletQuantity - outletQuantity;

            if (quantity > 0)
            {
                if (!np.PositiveQuantityCheck || np.PositiveQuantityDeviation == 0) quantity = 0;
            }

            if (quantity < 0)
            {
                if (!np.NegativeQuantityCheck || np.NegativeQuantityDeviation == 0) quantity = 0;
            }

            return quantity;
        }

        /// <summary>
        /// Quantity counterpart of GetPercentFlowDev: inlet 200 and outlet 150 give 25, kept only
        /// if PositiveQuantityCheck is on and PositiveQuantityDeviationPercent is above 0.
        /// </summary>
        public static double GetPercentQuantityDev(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletQuantity = GetTotalInletQuantity(np);
            var outletQuantity = GetTotalOutletQuantity(np);

            int per = 0;

            if (inletQuantity > 0)
                per = (int)((inletQuantity - outletQuantity) / inletQuantity * 100);

            if (per < 0)
            {
                if (!np.NegativeQuantityCheck || np.NegativeQuantityDeviationPercent <= 0) per = 0;
            }

            if (per > 0)
            {
                if (!np.PositiveQuantityCheck || np.PositiveQuantityDeviationPercent <= 0) per = 0;
            }

            return per;
        }

        /// <summary>
        /// Plain inlet minus outlet flow with no gates and no inlet guard, so outlet-only flow of 4
        /// gives -4.
        /// </summary>
        public static double GetFlowDevNoFilter(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletFlow = GetTotalInletFlow(np);
            var outletFlow = GetTotalOutletFlow(np);

            return inletFlow - outletFlow;
        }

        /// <summary>
        /// Unlike GetFlowDevNoFilter, the difference is taken only when inlet quantity is above 0,
        /// so inlet 0 with outlet 30 gives 0, not -30.
        /// </summary>
        public static double GetQuantityDevNoFilter(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletQuantity = GetTotalInletQuantity(np);
            var outletQuantity = GetTotalOutletQuantity(np);

            double quantity = 0;

            if (inletQuantity > 0)
                quantity = inletQuantity - outletQuantity;

            return quantity;
        }

        /// <summary>
        /// Unfiltered quantity percent, truncated by the int cast, and 0 whenever inlet quantity is
        /// 0 or below.
        /// </summary>
        public static double GetPercentQuantityDevNoFilter(NetProtect np)
        {
            if (np == null || np.NetProtectItems == null)
                return double.NaN;

            var inletQuantity = GetTotalInletQuantity(np);
            var outletQuantity = GetTotalOutletQuantity(np);

            int per = 0;

            if (inletQuantity > 0)
                per = (int)((inletQuantity - outletQuantity) / inletQuantity * 100);

            return per;
        }

        /// <summary>
        /// Checks run in a fixed priority: inactive, then bit 0x20000 (comm-failure alarm text),
        /// then any alarm bit, then any warning bit, then bit 0x10000 (comm-failure warning text),
        /// else OK. So 0x20000 outranks every alarm bit, while 0x10000 shows only when no alarm or
        /// warning bit is set.
        /// </summary>
        public static string GetStatusText(NetProtect np)
        {
            if (np == null)
                return string.Empty;

            if (!np.Active)
                return SytarexDictionary.NetProtectStatus_NotActive;

            if ((np.Status & 0x20000) != 0)
                return SytarexDictionary.NetProtectStatus_Alarm_CommFailure;

            if (HasAlarm(np))
                return SytarexDictionary.NetProtectStatus_Alarm;

            if (HasWarning(np))
                return SytarexDictionary.NetProtectStatus_Warning;

            if ((np.Status & 0x10000) != 0)
                return SytarexDictionary.NetProtectStatus_Warning_CommFailure;

            return SytarexDictionary.StatusOK;
        }

        /// <summary>
        /// Any one of the eight single-bit masks being set gives true; a null or inactive
        /// NetProtect never reports an alarm, whatever Status holds.
        /// </summary>
        public static bool HasAlarm(NetProtect np)
        {
            if (np == null) return false;
            if (!np.Active) return false;

            if ((np.Status & 32) != 0 || // flow dev alarm
                (np.Status & 128) != 0 || // quantity dev alarm
                (np.Status & 2) != 0 || // flow outlet alarm
                (np.Status & 8) != 0 || // quantity outlet alarm
                (np.Status & 8192) != 0 || // flow max alarm
                (np.Status & 32768) != 0 || // quantity max alarm
                (np.Status & 512) != 0 || // flow dev percent alarm
                (np.Status & 2048) != 0 // quantity dev percent alarm
                ) return true;
            return false;
        }

        /// <summary>
        /// Each warning mask is half of the matching alarm mask in HasAlarm (16 beside 32, 1 beside
        /// 2, and so on), so a Status of 48 sets both the flow deviation warning and alarm, and
        /// GetStatusText shows the alarm.
        /// </summary>
        public static bool HasWarning(NetProtect np)
        {
            if (np == null) return false;
            if (!np.Active) return false;

            if ((np.Status & 16) != 0 || // flow dev warning
                (np.Status & 64) != 0 || // quantity dev warning
                (np.Status & 1) != 0 || // flow outlet warning
                (np.Status & 4) != 0 || // quantity outlet warning
                (np.Status & 4096) != 0 || // flow max warning
                (np.Status & 16384) != 0 || // quantity max warning
                (np.Status & 256) != 0 || // flow dev percent warning
                (np.Status & 1024) != 0 // quantity dev percent warning
                ) return true;
            return false;
        }

        /// <summary>
        /// Both collections list the same three NetProtect property names in the same order.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastCheckTime", "RemainNumberOfChecks", "Status" };
        public static string[] RuntimeProperties = new string[] { "LastCheckTime", "RemainNumberOfChecks", "Status" };

        /// <summary>
        /// Names the item readings LastFlow and LastQuantity, the two values the total methods
        /// above sum.
        /// </summary>
        public static List<string> ItemRealtimeDatabaseProperties = new List<string> { "LastFlow", "LastQuantity" };
        public static string[] ItemRuntimeProperties = new string[] { "LastFlow", "LastQuantity" };
    }
}
