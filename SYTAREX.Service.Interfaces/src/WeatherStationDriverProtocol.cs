/*
 * Carries driver queries over WCF. DriverRequest selects by DriverType or Guid and may pass a
 * DriverProperties string. DriverResponse returns Guid-keyed lookups, one IDriverData, a Success
 * flag, WSDataRecord rows and the properties string.
 */
using SYTAREX.Application;
using SYTAREX.External.WeatherStation;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using static SYTAREX.Application.Driver;

namespace SYTAREX.Service.Interfaces
{
    #region Driver
    [Serializable]
    [DataContract]
    public class DriverRequest
    {
        [DataMember]
        public DriverType SelectDriverType { get; set; }
        /// <summary>
        /// SelectDriverName is a bool, not a name string.
        /// </summary>
        [DataMember]
        public bool SelectDriverName { get; set; }
        [DataMember]
        public bool JustLookup { get; set; }
        [DataMember]
        public Guid DriverId { get; set; }
        [DataMember]
        public string DriverProperties { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DriverResponse
    {
        [DataMember]
        public List<LookupDataGuid> LookupDataList { get; set; }

        /// <summary>
        /// Driver is typed as an interface, so the DataContractSerializer can deserialize it only
        /// when the concrete type is registered as a known type.
        /// </summary>
        [DataMember]
        public IDriverData Driver { get; set; }

        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public List<WSDataRecord> WeatherStationData { get; set; }

        [DataMember]
        public string DriverProperties { get; set; }
    }
    #endregion Driver
}
