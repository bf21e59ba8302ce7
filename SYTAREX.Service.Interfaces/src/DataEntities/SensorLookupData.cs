/*
 * Extends ChannelBaseLookupData with a sensor's type, unit, decimal places, current value and
 * accumulator, plus three minimum and maximum pairs, all sent as data members.
 */
using System;
using System.Runtime.Serialization;
using SYTAREX.Application;
using SYTAREX.Common;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class SensorLookupData : ChannelBaseLookupData
    {
        [DataMember]
        public int MeterInternalNumber { get; set; }

        [DataMember]
        public int Unit { get; set; }

        [DataMember]
        public SensorTypes SensorType { get; set; }

        [DataMember]
        public int DecimalPlaces { get; set; }

        [DataMember]
        public double Value { get; set; }

        [DataMember]
        public double Accumulator { get; set; }

        /// <summary>
        /// Minimum/Maximum, NormalMinimum/NormalMaximum and ValidMinimum/ValidMaximum are
        /// independent pairs; nothing here enforces that a minimum stays at or below its maximum.
        /// </summary>
        [DataMember]
        public double Minimum { get; set; }

        [DataMember]
        public double Maximum { get; set; }

        [DataMember]
        public double NormalMinimum { get; set; }

        [DataMember]
        public double NormalMaximum { get; set; }

        [DataMember]
        public double ValidMinimum { get; set; }

        [DataMember]
        public double ValidMaximum { get; set; }
    }
}
