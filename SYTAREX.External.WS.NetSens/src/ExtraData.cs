/*
 * Carries two lookup lists; both stay null until assigned.
 */
using SYTAREX.Application;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace SYTAREX.External.WS.NetSens
{
    public class ExtraData
    {
        public List<LookupData> FUsList { get; set; }
        public List<SensorLookupData> AIsList { get; set; }
    }
}
