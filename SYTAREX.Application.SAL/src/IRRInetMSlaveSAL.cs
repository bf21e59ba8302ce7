/*
 * Wraps the IIRRInetMSlaveService for client code. Each public method builds an
 * IRRInetMSlaveRequest whose selector and Just/Include flags choose what the service returns, runs
 * it through the inherited ExecuteAsync, unpacks zipped payloads with Uncompress, and returns one
 * part of the response, or null when the response or that part is missing. The list queries by
 * field unit, domain or ids, and LoadFromResponse, also copy the response's lookups, project,
 * totals and group headers into this instance's properties, so those reflect the most recent such
 * call. Saves all go through the service's Update call, and event and reject notifications are
 * forwarded with no local processing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using static SYTAREX.Domain.Scorpio;

namespace SYTAREX.Application
{
    /// <summary>
    /// Holds per-instance state from the last list query, so one instance shared by several screens
    /// sees whichever query ran last.
    /// </summary>
    public class IRRInetMSlaveSAL : CommonSAL<IIRRInetMSlaveService>
    {
        
        /// <summary>
        /// Filled only by UpdateFromResponse. A later query overwrites it with whatever the new
        /// response carries, including null if that list was not sent.
        /// </summary>
        public List<DigitalOutputLookupData> DOsLookup { get; set; }
        public List<DigitalInputLookupData> DIsLookup { get; set; }
        public List<MeterLookupData> MetersLookup { get; set; }
        public List<SensorLookupData> SensorsLookup { get; set; }
        /// <summary>
        /// AIsLookup, AOsLookup and SensorsLookup share the SensorLookupData type but come from
        /// separate response lists (AI_Lookup, AO_Lookup, Sensor_Lookup).
        /// </summary>
        public List<SensorLookupData> AIsLookup { get; set; }
        public List<SensorLookupData> AOsLookup { get; set; }
        public List<LookupData> FieldUnitsLookup { get; set; }
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Private setter: only UpdateFromResponse assigns it, from the response's GroupsHeaders,
        /// which GetByFieldUnitId and GetByDomainId request through their groupBy argument.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }
        /// <summary>
        /// Copied from response.Project by UpdateFromResponse. The queries take an
        /// includeProjectData flag, and this property holds whatever Project the service returned.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Fetches one slave by id. includeIO is sent as IncludeElementsLookups, but this overload
        /// does not call UpdateFromResponse, so any lookups returned are not copied into this
        /// instance's lookup properties.
        /// </summary>
        public async Task<IRRInetMSlave> Get(int irrinetMSlaveId, bool includeIO = false)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { SelectById = irrinetMSlaveId, IncludeElementsLookups = includeIO };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            // Must run before Slaves is read, because the slaves may arrive only inside ZipData.
            // Uncompress returns at once on a null response, so calling it before the null check
            // is harmless.
            Uncompress(response);
            // Zero matches and several matches both give null, so a caller cannot tell "not found"
            // from "ambiguous".
            if (response == null || response.Slaves == null || response.Slaves.Count != 1)
            {
                return null;
            }

            return response.Slaves[0];
        }

        /// <summary>
        /// Unlike GetByIds, this overload sends no include flags and leaves the instance's lookup
        /// properties and totals untouched. The list is returned as the service sent it, possibly
        /// empty.
        /// </summary>
        public async Task<List<IRRInetMSlave>> Get(List<int> ids)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { SelectByIds = ids };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Slaves == null)
            {
                return null;
            }

            //Return list
            return response.Slaves;
        }

        /// <summary>
        /// Selects by the pair field unit id plus internal number, which together are expected to
        /// match a single slave. Anything other than exactly one result gives null.
        /// </summary>
        public async Task<IRRInetMSlave> Get(int fieldUnitId, int internalNum)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectInternalNum = internalNum
                ,
                SelectFieldUnitId = fieldUnitId
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Slaves == null || response.Slaves.Count != 1)
            {
                return null;
            }

            return response.Slaves[0];
        }

        /// <summary>
        /// Main list query for a field unit. The three booleans map to IncludeElementsLookups,
        /// IncludeProjectData and GetElementsCount, while groupBy, filters and sortFields are
        /// passed through unchanged; null filters or sort fields are sent as null.
        /// </summary>
        public async Task<List<IRRInetMSlave>> GetByFieldUnitId(int fieldUnitId, bool includeLookupData, bool includeProjectData, bool includeElementsCount, 
            IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null, List<int> sortFields = null
            )
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectFieldUnitId = fieldUnitId
                ,IncludeProjectData = includeProjectData
                ,IncludeElementsLookups = includeLookupData
                ,GetElementsCount = includeElementsCount
                ,GroupBy = groupBy
                ,Filters = filters
                ,SortFields = sortFields
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Slaves == null)
            {
                return null;
            }

            // Runs only after the null check, so a failed call (null response or no slaves) leaves
            // the previously loaded lookups, project and totals in place.
            UpdateFromResponse(response);

            //Return list
            return response.Slaves;
        }

        /// <summary>
        /// Copies every side list of the response into the instance, overwriting earlier values one
        /// for one. It reads response members directly, so a null response throws here; the callers
        /// guard against that first, but LoadFromResponse does not.
        /// </summary>
        private void UpdateFromResponse(IRRInetMSlaveResponse response)
        {
            Project = response.Project;
            DOsLookup = response.DO_Lookup;
            DIsLookup = response.DI_Lookup;
            MetersLookup = response.Meter_Lookup;
            SensorsLookup = response.Sensor_Lookup;
            AIsLookup = response.AI_Lookup;
            AOsLookup = response.AO_Lookup;
            FieldUnitsLookup = response.FieldUnits_Lookup;
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            // Counts reported by the service alongside the list, kept so callers can show totals
            // without a second request.
            TotalPiccolos  = response.TotalPiccolos;
            TotalScorpios = response.TotalScorpios;
            SubSystemGroups = response.GroupsHeaders;
            TimeStamp = response.TimeStamp;
        }

        /// <summary>
        /// Domain-wide list query. fieldUnit defaults to 0 and is always sent as SelectFieldUnitId
        /// together with SelectDomainId. Unlike GetByFieldUnitId, no GetElementsCount flag is sent.
        /// </summary>
        public async Task<List<IRRInetMSlave>> GetByDomainId(int domainId, bool includeLookupData, bool includeProjectData, 
            IccEntityType groupBy = IccEntityType.None,
            List<int> filters = null, List<int> sortFields = null,
            int fieldUnit = 0
        )
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectFieldUnitId = fieldUnit
                ,SelectDomainId = domainId
                ,IncludeProjectData = includeProjectData
                ,IncludeElementsLookups = includeLookupData
                ,GroupBy = groupBy
                ,Filters = filters
                ,SortFields = sortFields
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Slaves == null)
            {
                return null;
            }

            UpdateFromResponse(response);

            //Return list
            return response.Slaves;
        }


        /// <summary>
        /// Uses the service's GetUsedIO call rather than GetData. The module id travels in
        /// SelectById, and the result is read from IOLookupDataList.
        /// </summary>
        public async Task<List<LookupData>> GetIOByModuleId(int moduleId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectById = moduleId
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetUsedIO(request));
            Uncompress(response);
            if (response == null || response.IOLookupDataList == null)
            {
                return null;
            }

            //Return list
            return response.IOLookupDataList;
        }


        /// <summary>
        /// The router id is sent in SelectById and the service's GetModulesByRouter call interprets
        /// it. The modules come back in LookupDataList.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetModulesByRouterId(int routerId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectById = routerId
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetModulesByRouter(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            //Return list
            return response.LookupDataList;
        }

        /// <summary>
        /// JustLookup asks GetData for the lightweight LookupDataList instead of full slaves;
        /// Slaves is not read here.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookup(int fieldUnitId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { JustLookup = true, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            //Return list
            return response.LookupDataList;
        }

        /// <summary>
        /// Same as GetLookup but scoped by SelectDomainId with no field unit selector.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetLookupByDomain(int domainId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { JustLookup = true, SelectDomainId = domainId };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            //Return list
            return response.LookupDataList;
        }

        /// <summary>
        /// Adds JustRouters to the lookup request. The result is still read from LookupDataList.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetRoutersLookup(int fieldUnitId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { JustLookup = true, JustRouters = true, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            //Return list
            return response.LookupDataList;
        }

        /// <summary>
        /// Sends no selector at all, only JustValidationList, and returns the ValidationList part
        /// of the response.
        /// </summary>
        public async Task<List<FUSlaveValidationList>> GetValidationList()
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { JustValidationList = true };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
            {
                return null;
            }

            //Return list
            return response.ValidationList;
        }

        /// <summary>
        /// Wraps the single slave in a one-element DataList and calls Update without setting
        /// UpdateFromField. The saved copy from the service is returned, and null is returned
        /// unless exactly one slave comes back.
        /// </summary>
        public async Task<IRRInetMSlave> Save(IRRInetMSlave irrinetMSlave)
        {
            if (irrinetMSlave == null)
            {
                // Thrown before any service call, so a null argument never reaches the network.
                throw new ArgumentNullException(nameof(irrinetMSlave));
            }

            //Save at service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { DataList = new List<IRRInetMSlave> { irrinetMSlave } };

            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Slaves == null || response.Slaves.Count != 1)
            {
                return null;
            }

            return response.Slaves[0];
        }

        /// <summary>
        /// Public entry for user-side list saves; sends UpdateFromField false.
        /// </summary>
        public async Task<List<IRRInetMSlave>> Save(List<IRRInetMSlave> irrinetMSlaves)
        {
            return await Save(irrinetMSlaves, false);
        }
        /// <summary>
        /// Public entry for list saves from the field; sends UpdateFromField true.
        /// </summary>
        public async Task<List<IRRInetMSlave>> SaveFromField(List<IRRInetMSlave> irrinetMSlaves)
        {
            return await Save(irrinetMSlaves, true);
        }
        /// <summary>
        /// Shared body of both list saves. An empty list is not rejected and is sent to the service
        /// as is. Whatever Slaves list returns is passed back without a count check.
        /// </summary>
        private async Task<List<IRRInetMSlave>> Save(List<IRRInetMSlave> irrinetMSlaves, bool fromField)
        {
            if (irrinetMSlaves == null)
            {
                throw new ArgumentNullException(nameof(irrinetMSlaves));
            }

            //Save at service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                UpdateFromField = fromField
                ,
                DataList = irrinetMSlaves
            };

            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Slaves == null )
            {
                return null;
            }

            return response.Slaves;
        }

        /// <summary>
        /// Single-slave save from the field. It sets UpdateFromField true like SaveFromField(List),
        /// but first skips entities the tracker marks as unchanged.
        /// </summary>
        public async Task<IRRInetMSlave> SaveFromField(IRRInetMSlave irrinetMSlave)
        {
            if (irrinetMSlave == null)
            {
                throw new ArgumentNullException(nameof(irrinetMSlave));
            }

            // Short-circuit: an entity whose TrackingState is Unchanged is returned as the same
            // instance with no service call. An Added, Modified or Deleted entity goes on to
            // Update.
            if(irrinetMSlave.TrackingState == TrackableEntities.TrackingState.Unchanged)
            {
                return irrinetMSlave;
            }
            //Save at service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                DataList = new List<IRRInetMSlave> { irrinetMSlave },
                UpdateFromField = true
            };

            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Slaves == null || response.Slaves.Count != 1)
            {
                return null;
            }

            return response.Slaves[0];
        }

        /// <summary>
        /// JustInternalNumber asks only for the internal numbers in use on the field unit. They
        /// come back in FieldList.
        /// </summary>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectFieldUnitId = fieldUnitId,
                JustInternalNumber = true
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldList == null)
            {
                return null;
            }

            //Return list
            return response.FieldList;
        }

        /// <summary>
        /// Same shape as GetInternalNumbers but with JustMdlcInternalNumber. The answer arrives in
        /// the same FieldList member, so the request flag alone decides which numbers are returned.
        /// </summary>
        public async Task<List<IntValidationList>> GetMdlcInternalNumbers(int fieldUnitId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectFieldUnitId = fieldUnitId,
                JustMdlcInternalNumber = true
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FieldList == null)
            {
                return null;
            }

            //Return list
            return response.FieldList;
        }

        /// <summary>
        /// JustUsingBy with a field unit selector. The result is read from LookupDataList, like the
        /// lookup queries.
        /// </summary>
        public async Task<List<IOModuleLookupData>> GetUsedBy(int fieldUnitId)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { JustUsingBy = true, SelectFieldUnitId = fieldUnitId };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            //Return list
            return response.LookupDataList;
        }

        /// <summary>
        /// Both totals are set only in UpdateFromResponse and stay 0 until a list query or
        /// LoadFromResponse has run.
        /// </summary>
        public int TotalPiccolos { get; set; }
        public int TotalScorpios { get; set; }

        /// <summary>
        /// Like Get(List&lt;int&gt;) but with the include flags, and it calls UpdateFromResponse,
        /// so the lookups, project and totals are refreshed from this query.
        /// </summary>
        public async Task<List<IRRInetMSlave>> GetByIds(List<int> ids, bool includeLookupData, bool includeProjectData, bool includeElementsCount)
        {
            //Get data from service
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest
            {
                SelectByIds = ids,
                IncludeProjectData = includeProjectData,
                IncludeElementsLookups = includeLookupData,
                GetElementsCount = includeElementsCount,
            };
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Slaves == null)
            {
                return null;
            }

            UpdateFromResponse(response);

            //Return list
            return response.Slaves;
        }

        /// <summary>
        /// Takes a response obtained elsewhere and loads it as if it were a query result. It
        /// neither calls Uncompress nor checks for null, so the caller must pass a non-null,
        /// already uncompressed response (Uncompress is internal static for that use). Otherwise
        /// UpdateFromResponse throws or the zipped parts are missed.
        /// </summary>
        public List<IRRInetMSlave> LoadFromResponse(IRRInetMSlaveResponse response)
        {
            UpdateFromResponse(response);
            return response.Slaves;
        }

        /// <summary>
        /// Forwards a reject to the service. The uint data is cast to int in an unchecked context,
        /// so values above int.MaxValue wrap, for example 0x80000000 becomes -2147483648.
        /// </summary>
        public async Task HandleReject(ScorpioReject scorpioReject, int id, uint data)
        {
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRejectRequest request = new IRRInetMSlaveRejectRequest
            {
                Id = id,
                Data = (int)data,
                RejectType = scorpioReject
            };

            // The non-generic ExecuteAsync overload is used, so nothing from the service's reply
            // is returned or uncompressed.
            await ExecuteAsync(service, s => s.HandleReject(request));
        }
        /// <summary>
        /// Convenience overload for events without a data value; it passes 0 as data1.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(ScorpioEvent scorpioEvent, int id, uint address, byte status, DateTime eventTime)
        {
            return await HandleEvent(scorpioEvent, id, address, 0, status, eventTime);
        }

        /// <summary>
        /// Packs the event type, id, time, address, status and data1 into an
        /// IRRInetMSlaveEventRequest and returns the EntityDomainData the service produces. No
        /// Uncompress step applies to this result.
        /// </summary>
        public async Task<EntityDomainData> HandleEvent(ScorpioEvent scorpioEvent, int id, uint address, int data1, byte status, DateTime eventTime)
        {
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveEventRequest request = new IRRInetMSlaveEventRequest
            {
                EventType = scorpioEvent,
                Id = id,
                Time = eventTime,
                Address = address,
                Status = status,
                Data1 = data1
            };

            return await ExecuteAsync(service, s => s.HandleEvent(request));
        }

        /// <summary>
        /// Returns a map from id to search string. Only a null response yields null, so a response
        /// without search strings still returns its SearchStrings member as is.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            var service = ServiceHelper.GetService<IIRRInetMSlaveService>(productionMode: false);
            IRRInetMSlaveRequest request = new IRRInetMSlaveRequest { SelectByIds = ids};
            var response = await ExecuteAsync<IRRInetMSlaveResponse>(service, s => s.GetSearchStrings(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }

            return response.SearchStrings;
        }
        /// <summary>
        /// Expands the response in place. Each ZipData entry is keyed by an int matching an
        /// IRRInetMSlaveResponseList value, and its payload is deserialized into the typed member
        /// that key selects, replacing any value already there. Keys with no matching case are
        /// skipped silently.
        /// </summary>
        internal static void Uncompress(IRRInetMSlaveResponse response)
        {
            // A missing response or a response with no zipped parts is left unchanged, which lets
            // every caller invoke this before its own null check.
            if (response == null || response.ZipData == null)
                return;
            // The payload is fetched by key inside each case. The dictionary is only read, never
            // changed, so iterating its Keys is unaffected by the assignments.
            foreach (var key in response.ZipData.Keys)
            {
                switch(key)
                {
                    // The analog input, analog output and sensor lookups all deserialize to
                    // List<SensorLookupData>, so each key must map to its own member to keep them
                    // apart.
                    case (int)IRRInetMSlaveResponseList.AnalogInputLookup: response.AI_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.AnalogOutputLookup: response.AO_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.DigitalInputLookup: response.DI_Lookup = Utilities.Deserialize<List<DigitalInputLookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.DigitalOutputLookup: response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]); break;
                    // Both internal-number queries read this one FieldList member.
                    case (int)IRRInetMSlaveResponseList.FieldList: response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.FieldUnits_InUploadDownload: response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.FieldUnitsLookup: response.FieldUnits_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.GroupsHeaders: response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.IOLookup: response.IOLookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.LookupDataList: response.LookupDataList = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.MeterLookup: response.Meter_Lookup = Utilities.Deserialize<List<MeterLookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.RoutersLookup: response.Routers_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.SearchStrings: response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.SensorLookup: response.Sensor_Lookup = Utilities.Deserialize<List<SensorLookupData>>(response.ZipData[key]); break;
                    // Replaces any uncompressed Slaves the response already held, which is why
                    // every reader of Slaves calls Uncompress first.
                    case (int)IRRInetMSlaveResponseList.Slaves: response.Slaves = Utilities.Deserialize<List<IRRInetMSlave>>(response.ZipData[key]); break;
                    case (int)IRRInetMSlaveResponseList.ValidationList: response.ValidationList = Utilities.Deserialize<List<FUSlaveValidationList>>(response.ZipData[key]); break;
                }

            }
        }
    }
}
