/*
 * Returns water balance data in one WCF message. It holds a list of DailyQuantity records
 * alongside MainLine, FieldUnit, OperationalDomain and CropType lists, four module lookup lists,
 * and keyed byte arrays.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.ReportDef.WaterBalanceSheet;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    #region WaterBalance
    [Serializable]
    [DataContract]
    public class WaterBalanceResponse
    {
        [DataMember]
        public List<DailyQuantity> Quantities { get; set; }
        [DataMember]
        public List<MainLine> MainLines { get; set; }
        [DataMember]
        public List<FieldUnit> FieldUnits { get; set; }
        [DataMember]
        public List<OperationalDomain> OpDomains { get; set; }
        [DataMember]
        public List<CropType> CropTypes { get; set; }
        /// <summary>
        /// Impacts, Scorpios, Piccoloes and IRRInetMSlaves all use IOModuleLookupData, so after
        /// deserialization only the property name tells their items apart.
        /// </summary>
        [DataMember]
        public List<IOModuleLookupData> Impacts { get; set; }
        [DataMember]
        public List<IOModuleLookupData> Scorpios { get; set; }
        [DataMember]
        public List<IOModuleLookupData> Piccoloes { get; set; }
        [DataMember]
        public List<IOModuleLookupData> IRRInetMSlaves { get; set; }
        [DataMember]
        public Dictionary<int, byte[]> ZipData { get; set; }
    }
    #endregion
}
