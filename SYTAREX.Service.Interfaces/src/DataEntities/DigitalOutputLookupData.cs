/*
 * Extends the channel lookup row with output data: main-valve and irrigation-program flags, area
 * and nominal flow, manual-open timing, request numbers, a color, a diagnostic string and
 * accumulators from year down to yesterday. Identity, search and map position come from
 * ChannelBaseLookupData.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class DigitalOutputLookupData : ChannelBaseLookupData
    {
        [DataMember]
        public bool MainValve { get; set; }

        [DataMember]
        public int OperationalDomain { get; set; }

        [DataMember]
        public int CropType { get; set; }

        [DataMember]
        public double GroundArea { get; set; }

        [DataMember]
        public double NominalFlow { get; set; }

        [DataMember]
        public bool UseInIrrigationProgram { get; set; }

        /// <summary>
        /// This is nullable, so an absent time is sent as nil rather than as a default date.
        /// </summary>
        [DataMember]
        public DateTime? TargetManualCloseTime { get; set; }

        [DataMember]
        public int RemainingManualOpen { get; set; }

        [DataMember]
        public int NextRequest { get; set; }

        [DataMember]
        public int LastRequest { get; set; }

        [DataMember]
        public int Color { get; set; }

        [DataMember]
        public string DiagInfo { get; set; }

        /// <summary>
        /// These accumulators are declared separately from the same-named ones on MeterLookupData.
        /// The two classes share only the base members.
        /// </summary>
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
    }
}
