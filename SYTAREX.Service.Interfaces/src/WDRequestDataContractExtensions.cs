/*
 * Defines three shapes: ConsumptionDetails with quota, consumption and available amounts for year,
 * month, week and day; WDRequestProblem, a problem code with four limits; and WDSendMessage, a
 * text and header with recipient and channel flags. The last two are data contracts.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// No DataContract attribute, so when sent as WDRequestResponse.ConsumptionDetail the data
    /// contract serializer takes every public read/write property.
    /// </summary>
    public class ConsumptionDetails
    {
        public double AnnualQuota { get; set; }
        public double MonthQuota { get; set; }
        public double WeekQuota { get; set; }
        public double DayQuota { get; set; }

        public double AnnualConsumption { get; set; }
        public double MonthConsumption { get; set; }
        public double WeekConsumption { get; set; }
        public double DayConsumption { get; set; }

        /// <summary>
        /// Available values are stored, not computed; nothing in this class derives them from quota
        /// and consumption.
        /// </summary>
        public double AnnualAvailable { get; set; }
        public double MonthAvailable { get; set; }
        public double WeekAvailable { get; set; }
        public double DayAvailable { get; set; }
    }
    [Serializable]
    [DataContract]
    public class WDRequestProblem
    {
        /// <summary>
        /// WDRequestProblemCode is resolved from the imported namespaces.
        /// </summary>
        [DataMember]
        public WDRequestProblemCode ProblemCode { get; set; }
        /// <summary>
        /// Four separate double limits; one that is never set stays 0.0.
        /// </summary>
        [DataMember]
        public double FlowLimit { get; set; }
        [DataMember]
        public double DurationLimit { get; set; }
        [DataMember]
        public double DepthLimit { get; set; }
        [DataMember]
        public double VolumeLimit { get; set; }
    }
    [Serializable]
    [DataContract]
    public class WDSendMessage
    {
        [DataMember]
        public bool SendEmail { get; set; }
        [DataMember]
        public bool SendSMS { get; set; }
        /// <summary>
        /// HasSMS and HasEmail are separate flags from SendSMS and SendEmail; nothing here ties
        /// them together.
        /// </summary>
        [DataMember]
        public bool HasSMS { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public int UserId { get; set; }
        /// <summary>
        /// Users holds several recipient ids alongside the single UserId and the SendAll flag.
        /// </summary>
        [DataMember]
        public List<int> Users { get; set; }
        [DataMember]
        public bool HasEmail { get; set; }
        [DataMember]
        public string Header { get; set; }
        [DataMember]
        public bool SendAll { get; set; }
    }
}
