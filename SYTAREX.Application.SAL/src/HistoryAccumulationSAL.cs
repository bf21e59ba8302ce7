/*
 * Fetches accumulation history for valves, and for meters, virtual meters and sensors, from the
 * accumulation history service, and submits corrections to meter accumulation deltas. Each fetch
 * builds a request with a time range and a map from entity type to ids, then awaits the service
 * through the inherited ExecuteAsync. It then runs Uncompress, which deserializes the response's
 * ZipData entries into the response's typed list properties. Only after that does it check the
 * accumulation list. On success it copies the lookup lists into this object's public properties,
 * so they describe the latest successful fetch and a failed fetch leaves them unchanged.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Lookup lists are kept as mutable state between calls, so one instance reflects whichever
    /// fetch finished last, and fetches running at the same time on one instance overwrite each
    /// other's lookups.
    /// </summary>
    public class HistoryAccumulationSAL : CommonSAL<ILogAccumulationHistroryService>
    {
        #region Common imports
        public List<FldUnitViewLookupData> FieldUnits
        {
            get; set;
        }

        public List<LookupData> OpDomains
        {
            get; set;
        }

        public List<LookupData> CropTypes
        {
            get; set;
        }

        /// <summary>
        /// Copies the lookup lists that both fetches share. Uncompress must run first, because
        /// these lists may only be filled from ZipData.
        /// </summary>
        private void fillFromResponse(LogAccumulationHistroryResponse response)
        {
            FieldUnits = response.FieldUnits;
            MainLinesLookupData = response.MainLines;
            OpDomains = response.OpDomains;
            CropTypes = response.CropTypes;
        }

        #endregion

        // Valves
        #region Valve Acc
        public async Task<List<HistoryValveAccumulation>> GetValveAccumulations(DateTime fromTime, DateTime toTime, List<int> valveIds, bool includeLookupData)
        {
            var service = ServiceHelper.GetService<ILogAccumulationHistroryService>();

            LogAccumulationHistroryRequest request = new LogAccumulationHistroryRequest() ;
            request.FromTime = fromTime;
            request.ToTime = toTime;
            request.IncludeLookupData = true;
            request.EntitiesIds = new Dictionary<IccEntityType, List<int>>();
            // Valves are sent as digital output entities, and the id list goes in as given.
            request.EntitiesIds.Add(IccEntityType.DigitalOutput, valveIds);

            LogAccumulationHistroryResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            // This must run before the null check below, because when the accumulation arrives
            // inside ZipData, ValvesAccumulation is only populated here; Uncompress returns
            // quietly for a null response.
            Uncompress(response);

            // Returns null both for a failed call and for a response without valve accumulation,
            // and lookup properties from any earlier fetch stay in place.
            if (response == null || response.ValvesAccumulation == null)
            {
                return null;
            }

            Valves = response.DOs;
            MainLinesLookupData = response.MainLines;
            FertPumpsLookupData = response.FertPumps;
            fillFromResponse(response);
            return response.ValvesAccumulation;
        }
        #endregion

        // Meters
        #region Meter Acc
        public async Task<List<HistoryMeterAccumulation>> GetMeterAccumulations(DateTime fromTime, DateTime toTime,
                                                                                List<int> reportMeters, 
                                                                                List<int> reportVirtualMeters, 
                                                                                List<int> reportSensors, bool includeLookupData)

        {
            var service = ServiceHelper.GetService<ILogAccumulationHistroryService>();

            LogAccumulationHistroryRequest request = new LogAccumulationHistroryRequest();
            request.FromTime = fromTime;
            request.ToTime = toTime;
            request.IncludeLookupData = true;
            request.EntitiesIds = new Dictionary<IccEntityType, List<int>>();
            // Only non-empty lists are added, so the map never holds a null or empty entry, and if
            // all three are empty the request carries an empty map. For example, meters {4,7}, no
            // virtual meters and sensors {2} give two entries, MeterDI and SensorDI.
            if (reportMeters != null && reportMeters.Count > 0)
            {
                request.EntitiesIds.Add(IccEntityType.MeterDI, reportMeters);
            }
            if (reportVirtualMeters != null && reportVirtualMeters.Count > 0)
            {
                request.EntitiesIds.Add(IccEntityType.VirtualMeter, reportVirtualMeters);
            }
            if (reportSensors != null && reportSensors.Count > 0)
            {
                request.EntitiesIds.Add(IccEntityType.SensorDI, reportSensors);
            }

            LogAccumulationHistroryResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));

            Uncompress(response);


            if (response == null || response.MetersAccumulation == null)
            {
                return null;
            }

            // Meter, virtual meter and sensor lookups are stored only here, so after a valve fetch
            // these properties still hold the results of the last successful meter fetch.
            Meters = response.Meters;
            VirtualMeters = response.VirtualMeters;
            Sensors = response.Sensors;
            fillFromResponse(response);

            return response.MetersAccumulation;
        }
        #endregion

        #region Get Lookup
        /// <summary>
        /// These are filled by the fetch methods from the latest successful response, and each
        /// stays null until a fetch that sets it succeeds.
        /// </summary>
        public List<MainLineLookupData> MainLinesLookupData { get; set; }
        public List<FertPumpLookupData> FertPumpsLookupData { get; set; }
        public List<DigitalOutputLookupData> Valves { get; set; }
        public List<MeterLookupData> Meters { get; set; }
        public List<MeterLookupData> VirtualMeters { get; set; }
        public List<SensorLookupData> Sensors { get; set; }


        public async Task GetLookup(List<int> reportMeters, List<int> reportVirtualMeters, List<int> reportSensors)
        {

        }
        #endregion

        /// <summary>
        /// Expands the response's ZipData, keyed by integer, into the response's own typed
        /// properties in place. Each key picks the target property and element type, and keys
        /// outside the listed cases are skipped. A present key overwrites whatever the service put
        /// in that property directly. Keys 3 and 7 both decode to meter lookup lists but fill
        /// different properties.
        /// </summary>
        internal static void Uncompress(LogAccumulationHistroryResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.DOs = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.FertPumps = Utilities.Deserialize<List<FertPumpLookupData>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.MainLines = Utilities.Deserialize<List<MainLineLookupData>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.Meters = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.MetersAccumulation = Utilities.Deserialize<List<HistoryMeterAccumulation>>(response.ZipData[key]);
                        break;
                    case 5:
                        response.Sensors = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]);
                        break;
                    case 6:
                        response.ValvesAccumulation = Utilities.Deserialize<List<HistoryValveAccumulation>>(response.ZipData[key]);
                        break;
                    case 7:
                        response.VirtualMeters = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.FieldUnits = Utilities.Deserialize<List<FldUnitViewLookupData>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.CropTypes = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 10:
                        response.OpDomains = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }

        #region Meter Acc change
        /// <summary>
        /// Sends one correction of a meter's accumulated delta at a given time, carrying both the
        /// previous and the new delta. The request asks for lookup data only, and the uncompressed
        /// response stays local, so no property of this object changes.
        /// </summary>
        public async Task UpdateMeterAcc(IccEntityType meterType, int id, DateTime time, double orgDelta, double modDelta)
        {
            var service = ServiceHelper.GetService<ILogAccumulationHistroryService>();

            LogAccumulationHistroryRequest request = new LogAccumulationHistroryRequest();
            request.IncludeLookupData = true;
            request.JustLookupData = true;
            request.MeterAccChange = new MeterAccChangeInfo
            {
                EntityId = id,
                EntityType = meterType,
                NewDelta = modDelta,
                PrevDelta = orgDelta,
                Time = time
            };

            LogAccumulationHistroryResponse response = null;
            response = await ExecuteAsync(service, s => s.UpdateMeterAcc(request));

            Uncompress(response);
        }

        /// <summary>
        /// Performs the same update as UpdateMeterAcc, but with a change record the caller has
        /// already built, which is passed through unchanged.
        /// </summary>
        public async Task UpdateAcc(MeterAccChangeInfo accInfo)
        {
            var service = ServiceHelper.GetService<ILogAccumulationHistroryService>();

            LogAccumulationHistroryRequest request = new LogAccumulationHistroryRequest();
            request.IncludeLookupData = true;
            request.JustLookupData = true;
            request.MeterAccChange = accInfo;
            LogAccumulationHistroryResponse response = null;
            response = await ExecuteAsync(service, s => s.UpdateMeterAcc(request));
            Uncompress(response);
        }
        #endregion
    }
}
