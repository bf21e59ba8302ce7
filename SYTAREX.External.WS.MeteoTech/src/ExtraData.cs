/*
 * Holds two settable lookup lists, FUsList and AIsList, with no logic of its own.
 */
namespace SYTAREX.External.WS.MeteoTech
{
    using System.Collections.Generic;
    using SYTAREX.Service.Interfaces.DataEntities;
    using SYTAREX.Application;

    public class ExtraData
    {
        public List<LookupData> FUsList { get; set; }
        
        public List<SensorLookupData> AIsList { get; set; }
    }
}
