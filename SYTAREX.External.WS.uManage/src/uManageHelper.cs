/*
 * Connects to a WCF public service with basic credentials, caches each driver's tree of locations,
 * data groups and data units in a static map, and reads time-series samples for configured
 * sensors. A caller first runs PrepareService, which checks the configuration, builds the client,
 * stores it on the instance and loads the tree when the driver has no cached entries.
 * SampleSensors then uses that stored client and resolves each sensor's '..'-separated path
 * through GetNode against the cached tree to get the remote key for the time-series call. The map
 * is static, so every instance shares it, keyed by driver id.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.External.WS.uManage.uManageService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace SYTAREX.External.WS.uManage
{
    public class uManageHelper
    {
        /// <summary>
        /// Per driver id, maps location name to a node whose Map holds group names, whose Maps hold
        /// unit names; each node's Key is the remote id used by the service.
        /// </summary>
        public static Dictionary<Guid, Dictionary<string, TreeItemData>> MapSensorFullNameToId = new Dictionary<Guid, Dictionary<string, TreeItemData>>();

        /// <summary>
        /// Set by PrepareService and read by SampleSensors, so PrepareService must run before
        /// sampling or SampleSensor gets a null client.
        /// </summary>
        PublicServiceClient service = null;

        #region server actions

        /// <summary>
        /// Throws when the configuration or its credentials are missing, and fills in a default
        /// server address when none is set, mutating the caller's configuration object.
        /// </summary>
        private void Prepare(DriverParameters configuration)
        {
            if (configuration == null)
                throw new ApplicationException("Not Configured");
            if (String.IsNullOrEmpty(configuration.UserName) || String.IsNullOrEmpty(configuration.Password))
            {
                throw new ApplicationException("Not Configured - Server user name or password is missing");
            }

            if (String.IsNullOrEmpty(configuration.ServerAddress))
            {
                configuration.ServerAddress = @"http://Figaro.netafim.com/uManageServices/publicServices/";
            }
        }

        /// <summary>
        /// Returns null only when there is no address, which cannot happen after Prepare has filled
        /// in the default.
        /// </summary>
        private PublicServiceClient GetService(DriverParameters configuration)
        {
            if (configuration?.ServerAddress == null) return null;

            Binding binding = null;
            // The scheme check is case-insensitive; a plain http address sends basic credentials
            // in the transport, and any other address is treated as https with message credentials
            // on top of the secure transport.
            if (configuration.ServerAddress.ToLower().StartsWith("http://"))
            {
                BasicHttpBinding httpBinding = new BasicHttpBinding(BasicHttpSecurityMode.TransportCredentialOnly);
                httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                binding = httpBinding;
            }
            else
            {
                BasicHttpsBinding httpsBinding = new BasicHttpsBinding(BasicHttpsSecurityMode.TransportWithMessageCredential);
                httpsBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                binding = httpsBinding;
            }

            string serverAddress = configuration.ServerAddress;
            EndpointAddress serverEndpointAddress = new EndpointAddress(serverAddress);
            PublicServiceClient service = new PublicServiceClient(binding, serverEndpointAddress);
            service.ClientCredentials.UserName.UserName = configuration.UserName;
            service.ClientCredentials.UserName.Password = configuration.Password;
            return service;
        }

        /// <summary>
        /// After this, the instance's client and the driver's cached tree are both ready; a driver
        /// with an empty or missing map triggers a full reload, so ClearMap forces the next call to
        /// fetch again.
        /// </summary>
        public async Task<PublicServiceClient> PrepareService(DriverParameters configuration , Guid driverId)
        {
            Prepare(configuration);
            service = GetService(configuration);
            if (MapSensorFullNameToId == null || MapSensorFullNameToId.Count == 0 || !MapSensorFullNameToId.ContainsKey(driverId) || MapSensorFullNameToId[driverId] == null || MapSensorFullNameToId[driverId].Count == 0)
            {
                await LoadSensorsFromServer(service, driverId);
            }
            return service;
        }

        /// <summary>
        /// Normalises a path by dropping empty segments, trimming and lower-casing each one, so "
        /// North .. ..Pumps " becomes "north..pumps".
        /// </summary>
        private string GetClearSensorName(string sensorFullName)
        {
            string[] parts = sensorFullName.Split(new string[] { ".."}, StringSplitOptions.RemoveEmptyEntries);

            string result = string.Empty;
            foreach (string p in parts)
            {
                if (!String.IsNullOrEmpty(result))
                {
                    result += "..";
                }

                result += p.Trim().ToLower();
            }
            return result;
        }

        /// <summary>
        /// Leaves an empty map for the driver rather than removing it, and PrepareService treats an
        /// empty map as a reason to reload.
        /// </summary>
        internal static void ClearMap(Guid driverId)
        {
            if (MapSensorFullNameToId.ContainsKey(driverId))
            {
                MapSensorFullNameToId[driverId] = new Dictionary<string, TreeItemData>();
            }
            else
            {
                MapSensorFullNameToId.Add(driverId, new Dictionary<string, TreeItemData>());
            }
        }

        /// <summary>
        /// Walks locations, then each location's data groups, then each group's data units, issuing
        /// one service call per level, so the call count grows with the size of the tree.
        /// </summary>
        public async Task<bool> LoadSensorsFromServer(PublicServiceClient service, Guid driverId)
        {
            // The tree is built in a local dictionary and swapped into the shared map only after
            // the whole walk succeeds, so a failure part way leaves the previous cache for this
            // driver unchanged.
            Dictionary<string, TreeItemData> mapSensorGroupToId = new Dictionary<string, TreeItemData>();

            try
            {
               
                BasicListResponse locations = await service.GetLocationsAsync();

                if (locations != null && locations.List != null)
                {
                    foreach (KeyStringValueString locListItem in locations.List)
                    {
                        string locName = locListItem.Text;
                        BasicListResponse grpDetails = await service.GetDataGroupsAsync(locListItem.Key);
                        if (grpDetails != null && grpDetails.List != null)
                        {
                            TreeItemData tid = null;
                            // Locations with the same name merge into one node that keeps the
                            // first location's key; a location whose group list is null is skipped
                            // and gets no node.
                            if (!mapSensorGroupToId.ContainsKey(locName))
                            {
                                tid = new TreeItemData();
                                tid.Key = locListItem.Key;
                                tid.Name = locName;
                                tid.Map = new Dictionary<string, TreeItemData>();
                                mapSensorGroupToId.Add(locName, tid);
                            }
                            else
                            {
                                tid = mapSensorGroupToId[locName];
                            }

                            foreach (KeyStringValueString grpDetailItem in grpDetails.List)
                            {
                                string grpName = grpDetailItem.Text;

                                BasicListResponse unitData = await service.GetDataUnitsAsync(grpDetailItem.Key);
                                if (unitData != null && unitData.List != null)
                                {
                                    foreach (KeyStringValueString ud in unitData.List)
                                    {
                                        // The group node is created inside the unit loop, so a
                                        // group with no units never appears in the tree; duplicate
                                        // group names share the first group's node and key.
                                        if (!tid.Map.ContainsKey(grpName))
                                        {
                                            tid.Map.Add(grpName, new TreeItemData() { Name = grpName, Key = grpDetailItem.Key, Map = new Dictionary<string, TreeItemData>() });
                                        }

                                        string sensorName = ud.Text;

                                        // A repeated unit name within a group keeps the first
                                        // unit's key.
                                        if (!tid.Map[grpName].Map.ContainsKey(sensorName))
                                        {
                                            tid.Map[grpName].Map.Add(sensorName, new TreeItemData() { Name = sensorName, Key = ud.Key, Map = new Dictionary<string, TreeItemData>() });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Replaces any earlier tree for this driver in a single assignment.
                if (MapSensorFullNameToId.ContainsKey(driverId))
                {
                    MapSensorFullNameToId[driverId] = mapSensorGroupToId;
                }
                else
                {
                    MapSensorFullNameToId.Add(driverId, mapSensorGroupToId);
                }
            }
            catch(Exception ex)
            {
                // The error is written to a temp-folder log before being rethrown, so callers
                // still see the failure.
                Utilities.LogToTempFolder(ex.ToString());
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Splits the path on "..", dropping empty parts, and descends one map level per part;
        /// "North..Pumps..Flow" returns the Flow unit's key, while "North" alone returns the
        /// location's key. Matching is exact and case-sensitive, and any missing part yields an
        /// empty string.
        /// </summary>
        public static string GetNode(Guid driverId, string nodeName)
        {
            if (string.IsNullOrWhiteSpace(nodeName)) return string.Empty;
            
            var keys = nodeName.Split(new string[] { ".."}, StringSplitOptions.RemoveEmptyEntries).ToList();
            
            if (MapSensorFullNameToId == null || MapSensorFullNameToId.Count == 0) return string.Empty;

            if (!MapSensorFullNameToId.ContainsKey(driverId)) return string.Empty;

            Dictionary<string, TreeItemData> map = MapSensorFullNameToId[driverId];
            TreeItemData lastFoundNode = null;
            foreach (string key in keys)
            {
                if (map == null) return string.Empty;
                if (map.ContainsKey(key))
                {
                    lastFoundNode = map[key];
                    map = lastFoundNode.Map;
                }
                else
                    return string.Empty;
            }
            if (lastFoundNode == null) return string.Empty;

            return lastFoundNode.Key;
        }

        #region Sampling

        /// <summary>
        /// One sample row; for flag sensors only BoolValue is filled, otherwise only DoubleValue.
        /// </summary>
        public class SensorInfo
        {
            public int Id { get; set; }

            public IccEntityType Type { get; set; }

            public DateTime RecordDate { get; set; }

            public bool BoolValue { get; set; }
            public double DoubleValue { get; set; }
        }


        /// <summary>
        /// דגימת חיישן
        /// </summary>
        private List<SensorInfo> SampleSensor(Guid driverId, PublicServiceClient service, int sensorId, IccEntityType type, string remoteSensorId, DateTime firstTime, DateTime lastTime)
        {
            List<SensorInfo> sensorSampleList = new List<SensorInfo>();
            // Null means the sensor was skipped (no path, or a path not found in the cache),
            // whereas an empty list means the call returned no usable data.
            if (string.IsNullOrEmpty(remoteSensorId)) return null;
            string nodeId = GetNode(driverId, remoteSensorId);
            if (string.IsNullOrEmpty(nodeId)) return null;
            

            TimeSeriesDataResponse response = service.GetTimeSeriesData(nodeId, firstTime, lastTime, string.Empty);
            // Only the first series in the response is read; a non-Ok status or no series gives an
            // empty list.
            if (response.Status == ResponseStatus.Ok && response.DataValues != null && response.DataValues.Length > 0)
            {
                TimeSeries series = response.DataValues[0];
                double lastValue = double.NaN;
                DateTime lastTimeInSeries = DateTime.MinValue;
                foreach (var data in series.Data)
                {
                    DateTime currTime = data.Date;
                    double currValue = data.Value;
                    if (currTime > lastTimeInSeries)
                    {
                        lastValue = currValue;
                        lastTimeInSeries = currTime;
                    }
                    SensorInfo sensorInfo = new SensorInfo();
                    sensorInfo.Id = sensorId;
                    sensorInfo.Type = type;
                    sensorInfo.RecordDate = currTime;
                    if (type == IccEntityType.ExternalFlag)
                    {
                        // The value is truncated to an integer before the test, so 0.7 becomes 0
                        // and gives false, 1.2 gives true, and any negative value gives false.
                        sensorInfo.BoolValue = ((int)currValue) > 0;
                    }
                    else
                    {
                        sensorInfo.DoubleValue = currValue;
                    }

                    sensorSampleList.Add(sensorInfo);
                }
            }
            return sensorSampleList;
        }


        /// <summary>
        /// Only the configuration's DriverId is read here, to choose which cached tree resolves the
        /// names; the results from all sensors are joined into one list in input order.
        /// </summary>
        public List<SensorInfo> SampleSensors(DriverParameters configuration, List<uManageItem> sensorsInfo, DateTime firstTime, DateTime lastTime)
        {
            List<SensorInfo> sensorSampleList = new List<SensorInfo>();
            PublicServiceClient service = this.service;
            
            foreach(uManageItem sourceInfo in sensorsInfo)
            {
                if(sourceInfo == null)
                {
                    continue;
                } 

                // Name carries the remote '..'-separated path, and entries without a path or with
                // a non-positive local id are skipped.
                if(String.IsNullOrEmpty(sourceInfo.Name) || sourceInfo.Id <= 0)
                {
                    continue;
                }

                List<SensorInfo> sensorValues = SampleSensor(configuration.DriverId , service, sourceInfo.Id, sourceInfo.SensorType, sourceInfo.Name, firstTime, lastTime);
                // Sensors whose path does not resolve are skipped without stopping the others.
                if (sensorValues == null) continue;
                sensorSampleList.AddRange(sensorValues);
            }

            return sensorSampleList;
        }

        #endregion

        #endregion
    }
}
