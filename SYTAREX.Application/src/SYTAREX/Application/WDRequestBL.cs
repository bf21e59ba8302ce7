/*
 * Derives display values for water delivery requests: a per-request color, texts for problem codes
 * and statuses, and quantities. GetConsumption and GetRequestQuantity split a request's amount
 * into what has flowed and what is still planned. Both treat an ActualEndTime before 2010 as "not
 * ended yet", and GetRequestQuantity checks it before the status, so a request with a later end
 * time counts as finished whatever its status.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class WDRequestBL
    {
        public static List<string> RealtimeDatabaseProperties = new List<string> { "LastUpdate,Status,ActualStartTime,ActualEndTime" };
        public static string[] RuntimeProperties = new[] { "LastUpdate,Status,ActualStartTime,ActualEndTime" };

        #region Columns
        public enum Columns
        {
            None = 0,
            Start = 1,
            DOValveId = 2,
            Id = 3,
            Quantity = 4,
            Depth = 5,
            Duration = 6,
            Status = 8,
            ActualStartTime = 9,
            ActualEndTime = 10,
            LastUpdate = 30,
            TimeStamp = 31,
            LastSample = 32,
        }
        #endregion

        /// <summary>
        /// Members without explicit values follow their predecessor: Soon=2, Watering=3, NoFlow=4,
        /// then value 5 is skipped, EndByQuantity=7 and so on up to Missed=12.
        /// </summary>
        public enum FilterId
        {
            Future = 1,
            Soon,
            Watering,
            NoFlow,
            EndValveHighFlow = 6,
            EndByQuantity,
            EndByTime,
            EndConsumerPointHighFlow,
            EndDistNodeHighFlow,
            NotMeetLimitationsError,
            Missed,
        }

        /// <summary>
        /// Five rows of ten packed color values, read only through GetColor.
        /// </summary>
        public static uint[,] ValvesColors = {
            {0x5A63C7, 0x621055, 0x889FD8, 0x862F91, 0x666699, 0xA2A6D8, 0xB27BBC, 0x5C41CC, 0x5C41CC, 0x38259B,},
            {0x46C7F4, 0x1C3664, 0x6090B5, 0x4053A1, 0x51C3DE, 0x3563E2, 0x71AEBE, 0x5877B5, 0xAFD0DF, 0x134EB2,},
            {0x8CB83A, 0x0D9948, 0x47B5A0, 0x63AE9A, 0x009898, 0x357476, 0x669998, 0x67B552, 0x5B8852, 0xA6C192,},
            {0x604C00, 0xB88A2E, 0xCC955C, 0xCB6828, 0x964623, 0xD6A166, 0xEB9220, 0xB4773B, 0xC9A062, 0x9A5732,},
            {0xB52A65, 0xCA3593, 0xE54397, 0xDD83B4, 0xF596AD, 0xE6618E, 0xCF82A6, 0xD9AAC3, 0xFF7EBF, 0xC4667D}
        };

        /// <summary>
        /// hyd below 1 is raised to 1, and the row cycles every five hyd values while the column
        /// cycles every ten indexes; hyd 7 with index 13 reads row 1, column 3.
        /// </summary>
        public static uint GetColor(int hyd, int index)
        {
            if (hyd < 1)
            {
                hyd = 1;
            }
            return ValvesColors[(hyd - 1) % 5, index % 10];
        }

        /// <summary>
        /// Each known problem code maps to one resource message.
        /// </summary>
        public static string GetProblemText(WDRequestProblemCode code)
        {
            switch (code)
            {
                case WDRequestProblemCode.DateMustBeFuture:
                    return Resources.SytarexDictionary.WDRequest_DateMustBeFuture;
                case WDRequestProblemCode.ValveError:
                    return Resources.SytarexDictionary.Message_WDRequestBlockedError;
                case WDRequestProblemCode.ConsumerPointFlowLimit:
                    return Resources.SytarexDictionary.Message_WDRequestConsumerPointFlowLimit;
                case WDRequestProblemCode.DistNodeLimit:
                    return Resources.SytarexDictionary.Message_WDRequestDistNodeFlowLimit;
                case WDRequestProblemCode.WaterSourceLimit:
                    return Resources.SytarexDictionary.Message_WDRequestWaterSourceFlowLimit;
                case WDRequestProblemCode.LimitMaxDepth:
                    return Resources.SytarexDictionary.WDWaterAssocExceedMaxDepth;
                case WDRequestProblemCode.LimitMaxDuration:
                    return Resources.SytarexDictionary.WDWaterAssocExceedMaxDuration;
                case WDRequestProblemCode.LimitMaxVolume:
                    return Resources.SytarexDictionary.WDWaterAssocExceedMaxVolume;
                case WDRequestProblemCode.LimitRequestPerDay:
                    return Resources.SytarexDictionary.ExceedWaterAssocMaximumRequestPerDay;
                case WDRequestProblemCode.RequestGreaterThanRemaintingPerYear:
                    return Resources.SytarexDictionary.ExceedMaximumYearlyQuota;
                case WDRequestProblemCode.RequestGreaterThanRemaintingPerMonth:
                    return Resources.SytarexDictionary.ExceedMaximumMonthlyQuota;
                case WDRequestProblemCode.RequestGreaterThanRemaintingPerWeek:
                    return Resources.SytarexDictionary.ExceedMaximumWeeklyQuota;
                case WDRequestProblemCode.RequestGreaterThanRemaintingPerDay:
                    return Resources.SytarexDictionary.ExceedMaximumDaylyQuota;
            }

            // Codes without a case fall back to the unknown-failure text followed by the enum
            // member's name, or its number if it has none.
            return Resources.SytarexDictionary.IFIStatus_UnknownFailure + " " + code.ToString();
        }

        /// <summary>
        /// Returns the measured ActualQuantity while watering, or once the request has an end time
        /// from 2010 onward; any other request, including a null one, gives 0.
        /// </summary>
        public static double GetConsumption(WDRequest r)
        {
            if (r == null)
            {
                return 0;
            }

            if (r.Status == (byte)WDRequest.Statuses.Started)
            {
                return r.ActualQuantity;
            }

            DateTime actualEndTime = r.ActualEndTime;
            if (actualEndTime.Year < 2010)
            {
                return 0;
            }

            return r.ActualQuantity;
        }

        /// <summary>
        /// Returns the amount still expected to flow: 0 for null or ended requests, the full
        /// Quantity for Future and Today, and the unflowed remainder for Started.
        /// </summary>
        public static double GetRequestQuantity(WDRequest r)
        {
            if (r == null)
            {
                return 0;
            }

            DateTime actualEndTime = r.ActualEndTime;
            if (actualEndTime.Year >= 2010)
            {
                return 0;
            }

            if (r.Status == (byte)WDRequest.Statuses.Future || r.Status == (byte)WDRequest.Statuses.Today)
            {
                return r.Quantity;
            }

            // The remainder cannot go negative: Quantity 100 with ActualQuantity 30 gives 70,
            // while ActualQuantity 120 gives 0.
            if (r.Status == (byte)WDRequest.Statuses.Started)
            {
                return Math.Max(0, (r.Quantity - r.ActualQuantity));
            }

            return 0;
        }

        /// <summary>
        /// The status byte is cast to WDRequest.Statuses; Today shows the "irrigate soon" text and
        /// Started shows the "watering" text.
        /// </summary>
        public static string GetRequestStatusText(WDRequest r)
        {
            if (r == null)
            {
                return string.Empty;
            }

            switch ((WDRequest.Statuses)r.Status)
            {
                case WDRequest.Statuses.EndByQuantity:
                    return Resources.SytarexDictionary.WDRequestStatus_EndByQuantity;
                case WDRequest.Statuses.EndByTime:
                    return Resources.SytarexDictionary.WDRequestStatus_EndByTime;
                case WDRequest.Statuses.NoFlow:
                    return Resources.SytarexDictionary.WDRequestStatus_NoFlow;
                case WDRequest.Statuses.EndConsumerPointHighFlow:
                    return Resources.SytarexDictionary.WDRequestStatus_ConsumerPointHighFlow;
                case WDRequest.Statuses.EndDistNodeHighFlow:
                    return Resources.SytarexDictionary.WDRequestStatus_DistNodeHighFlow;
                case WDRequest.Statuses.EndValveHighFlow:
                    return Resources.SytarexDictionary.WDRequestStatus_ValveHighFlow;
                case WDRequest.Statuses.Future:
                    return Resources.SytarexDictionary.WDRequestStatus_Future;
                case WDRequest.Statuses.Missed:
                    return Resources.SytarexDictionary.WDRequestStatus_Missed;
                case WDRequest.Statuses.NotMeetLimitationsError:
                    return Resources.SytarexDictionary.WDRequestStatus_NotMeetLimitations;
                case WDRequest.Statuses.Started:
                    return Resources.SytarexDictionary.WDRequestStatus_Watering;
                case WDRequest.Statuses.Today:
                    return Resources.SytarexDictionary.WDRequestStatus_IrrigateSoon;
            }

            // An unmatched status shows the unknown-status text followed by the raw byte value.
            return Resources.SytarexDictionary.IFIStatus_UnknownStatus + " " + r.Status.ToString();
        }
    }
}
