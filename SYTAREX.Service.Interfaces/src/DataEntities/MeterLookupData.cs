/*
 * Extends the channel lookup row with meter data: pulse, flow and volume units and decimal places,
 * current flow and accumulator, period accumulators with optional min and max limits, scale,
 * normal and valid ranges, an include-in-sum flag and alarm-reported flags for each period. The
 * base class supplies identity, MatchFilter and map position, and its static GetLookupDataList
 * takes lists of this type.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class MeterLookupData : ChannelBaseLookupData
    {
        /// <summary>
        /// This is separate from the inherited InternalNumber, and both are serialized.
        /// </summary>
        [DataMember]
        public int MeterInternalNumber { get; set; }

        [DataMember]
        public int PulseUnit { get; set; }

        [DataMember]
        public int FlowUnit { get; set; }

        [DataMember]
        public int VolumeUnit { get; set; }

        [DataMember]
        public byte VolumeDecimalPlaces { get; set; }

        [DataMember]
        public double Flow { get; set; }

        [DataMember]
        public int DecimalPlaces { get; set; }

        [DataMember]
        public double Accumulator { get; set; }

        [DataMember]
        public double AccYear { get; set; }

        [DataMember]
        public double AccMonth { get; set; }

        [DataMember]
        public double AccWeek { get; set; }

        [DataMember]
        public double AccDay { get; set; }

        [DataMember]
        public double AccYesterday { get; set; }

        /// <summary>
        /// Each range is a plain min/max pair. The class enforces no ordering between the two
        /// values, so they pass through exactly as set.
        /// </summary>
        [DataMember]
        public double ScaleMinimum { get; set; }

        [DataMember]
        public double ScaleMaximum { get; set; }

        [DataMember]
        public double NormalMinimum { get; set; }

        [DataMember]
        public double NormalMaximum { get; set; }

        [DataMember]
        public double ValidMinimum { get; set; }

        [DataMember]
        public double ValidMaximum { get; set; }

        /// <summary>
        /// The period limits are nullable, unlike the period accumulators, so an unset limit is
        /// sent as nil rather than as 0.
        /// </summary>
        [DataMember]
        public double? AccDayMin { get; set; }

        [DataMember]
        public double? AccDayMax { get; set; }

        [DataMember]
        public double? AccWeekMin { get; set; }

        [DataMember]
        public double? AccWeekMax { get; set; }

        [DataMember]
        public double? AccMonthMin { get; set; }

        [DataMember]
        public double? AccMonthMax { get; set; }

        [DataMember]
        public double? AccYearMin { get; set; }

        [DataMember]
        public double? AccYearMax { get; set; }


        [DataMember]
        public bool IncludeInSum { get; set; }

        /// <summary>
        /// There is one Min flag and one Max flag for each period from day through year, eight in
        /// all.
        /// </summary>
        [DataMember]
        public bool MinDayAlarmLevelReported { get; set; }

        [DataMember]
        public bool MaxDayAlarmLevelReported { get; set; }

        [DataMember]
        public bool MinWeekAlarmLevelReported { get; set; }

        [DataMember]
        public bool MaxWeekAlarmLevelReported { get; set; }

        [DataMember]
        public bool MinMonthAlarmLevelReported { get; set; }

        [DataMember]
        public bool MaxMonthAlarmLevelReported { get; set; }

        [DataMember]
        public bool MinYearAlarmLevelReported { get; set; }

        [DataMember]
        public bool MaxYearAlarmLevelReported { get; set; }


    }
}
