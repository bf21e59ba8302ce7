/*
 * Value type for one chart point, a time and a number kept in private fields and serialized
 * through its properties.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef.ChartReport
{
    [Serializable]
    [DataContract]
    public struct ChartPointData
    {
        private DateTime time;
        private double value;

        [DataMember]
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        [DataMember]
        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                // Inside a setter the bare name value is the incoming argument, so the field must
                // be reached as this.value; in the getter no parameter exists, and value means the
                // field.
                this.value = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ChartPointData structure.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="value">The value.</param>
        public ChartPointData(DateTime time, double value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
