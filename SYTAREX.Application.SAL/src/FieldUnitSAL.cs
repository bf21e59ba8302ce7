/*
 * Fetches, saves and controls field units through the field-unit service, and keeps the lookup
 * lists from the most recent fetch as public properties on this object. Each call follows the same
 * path: get the service from ServiceHelper, build a request whose flags and ids choose what the
 * service returns, run the call through the inherited ExecuteAsync, then pass the response to
 * Uncompress so the typed response properties are filled from ZipData before anything reads them.
 * The read methods copy lookup lists from the response into this object's properties, so later
 * callers see the values from whichever fetch ran last. The command methods return a bool based
 * only on the inherited ErrorCode after the call, and the Sync methods block on their async
 * counterparts.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;

namespace SYTAREX.Application
{
    /// <summary>
    /// The lookup and grouping properties are shared, mutable state. Every fetch that asks for
    /// lookups replaces them, and a fetch that does not ask for them leaves the older values in
    /// place, so a single instance can mix data from different requests.
    /// </summary>
    public class FieldUnitSAL : CommonSAL<IFieldUnitService>
    {
        /// <summary>
        /// Assigned by GetAll, GetById, GetByDomain and GetByIds only when they get past their null
        /// checks. An early null return keeps the value from the previous successful fetch.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// The setter is private, so only GetAll, GetById and GetByDomain assign it, from the
        /// response's group headers. It reflects the groupBy of the last of those calls that
        /// reached its end.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        /// <summary>
        /// Requests every field unit. Three flags choose which lookup sets the server includes and
        /// which of this object's lookup properties get refreshed. groupBy, filters and sortFields
        /// go to the server unchanged, and null lists are sent as null. Returns null when the
        /// response or its field-unit list is missing.
        /// </summary>
        public async Task<List<FieldUnit>> GetAll(
            bool includeLookupData, bool includeHWLookupData, bool includeOperationalDomainsLookupData,
            IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                IncludeElementsLookups = includeLookupData,
                IncludeHWLookups = includeHWLookupData,
                IncludeOperationalDomainsLookupData = includeOperationalDomainsLookupData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };

            FieldUnitResponse response = null;
            // The response variable is declared null first, so it stays null if ExecuteAsync
            // yields nothing. The lambda only forwards the request to GetData.
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            
            // Uncompress runs before the null check because it accepts a null response and returns
            // at once. It must run before any response property is read, or data that arrived only
            // in ZipData would still be missing.
            Uncompress(response);

            if (response == null)
            {
                return null;
            }
            // With includeLookupData false, the element lookup properties keep whatever an earlier
            // call stored. They are not cleared.
            if (includeLookupData)
            {
                SetLookups(response);
            }
            if (includeHWLookupData)
            {
                SetHWLookups(response);
            }

            // Only GetAll sends IncludeOperationalDomainsLookupData, so only it refreshes
            // OperationalDomainsLookup.
            if (includeOperationalDomainsLookupData)
            {
                OperationalDomainsLookup = response.OperationalDomain_Lookup;
            }
            // The lookups above have already been stored even when this returns null. For example,
            // lookups arrive but FieldUnits is null: the lookup properties change, while
            // FieldUnitsInUploadDownload and SubSystemGroups keep their old values.
            if (response == null || response.FieldUnits == null)
            {
                return null;
            }
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            return response.FieldUnits;
        }

        /// <summary>
        /// Copies the four element lookup values as they are. A null in the response overwrites a
        /// non-null value stored earlier.
        /// </summary>
        private void SetLookups(FieldUnitResponse response)
        {
            IfiScorpioSystemAddress = response.IFIScorpioSystemAddress;
            CommProfilesLookup = response.CommProfile_Lookup;
            ParameterProfilesLookup = response.ParametersProfile_Lookup;
            SampleProfilesLookup = response.SampleProfile_Lookup;
        }

        /// <summary>
        /// Copies all ten hardware module lookup lists from the response, each replacing the stored
        /// list even when the response value is null.
        /// </summary>
        private void SetHWLookups(FieldUnitResponse response)
        {
            HWLocalModulesLookup = response.LocalModule_Lookup;
            HWScorpiosLookup = response.Scorpio_Lookup;
            HWPiccolosLookup = response.Piccolo_Lookup;
            HWImpactsLookup = response.Impact_Lookup;
            HWSlavesLookup = response.Slave_Lookup;
            HWUserTablesLookup = response.UserTable_Lookup;
            HWPIUsLookup = response.PIU_Lookup;
            HWSCCommsLookup = response.SCComm_Lookup;
            HWSrcDecsLookup = response.SrcDec_Lookup;
            HWSrcDecAdaptersLookup = response.SrcDecAdapter_Lookup;
        }

        /// <summary>
        /// Blocking wrapper around GetById for callers that cannot await. It returns the same value
        /// GetById would, or null.
        /// </summary>
        public FieldUnit GetByIdSync(int id, bool includeLookupData, bool includeHWLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            FieldUnit data = null;
            // The async call runs on a thread-pool task. Its continuations therefore do not need
            // the caller's synchronization context, which the blocking Wait below holds.
            System.Threading.Tasks.Task listener = System.Threading.Tasks.Task.Run(async () =>
            {
                data = await GetById(id, includeLookupData, includeHWLookupData, groupBy, filters, sortFields);
            });

            // Blocks until GetById finishes. An exception thrown inside comes out of Wait wrapped
            // in an AggregateException, not as the original type.
            listener.Wait();

            return data;
        }

        /// <summary>
        /// Fetches one field unit by id, with optional lookups and grouping. Unlike GetAll, it
        /// never sends the operational-domains flag.
        /// </summary>
        public async Task<FieldUnit> GetById(int id, bool includeLookupData, bool includeHWLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = id,
                IncludeElementsLookups = includeLookupData,
                IncludeHWLookups = includeHWLookupData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            if (includeLookupData)
            {
                SetLookups(response);
            }
            if (includeHWLookupData)
            {
                SetHWLookups(response);
            }
            // Exactly one unit is expected. A response with 0 or 2 units returns null, although
            // any lookups requested were already stored above.
            if (response == null || response.FieldUnits == null || response.FieldUnits.Count != 1)
            {
                return null;
            }
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            return response.FieldUnits[0];
        }

        /// <summary>
        /// Same flow as GetAll, but the request is narrowed by SelectDomainId. It does not request
        /// or store operational-domain lookups.
        /// </summary>
        public async Task<List<FieldUnit>> GetByDomain(int domainId, bool includeLookupData, bool includeHWLookupData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                IncludeElementsLookups = includeLookupData,
                IncludeHWLookups = includeHWLookupData,
                SelectDomainId = domainId,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            if (includeLookupData)
            {
                SetLookups(response);
            }
            if (includeHWLookupData)
            {
                SetHWLookups(response);
            }
            if (response == null || response.FieldUnits == null)
            {
                return null;
            }
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;
            return response.FieldUnits;
        }

        /// <summary>
        /// Blocking wrapper around GetLookup. It has the same Task.Run and Wait pattern, and the
        /// same AggregateException wrapping, as GetByIdSync.
        /// </summary>
        public List<LookupData> GetLookupSync()
        {
            List<LookupData> data = null;
            System.Threading.Tasks.Task listener = System.Threading.Tasks.Task.Run(async () =>
            {
                data = await GetLookup();
            });

            listener.Wait();

            return data;
        }

        /// <summary>
        /// JustLookup alone asks only for the lookup list. No lookup properties on this object
        /// change.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustLookup = true
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Like GetLookup, but uses JustViewLookup and returns the view-lookup list. It also leaves
        /// this object's properties untouched.
        /// </summary>
        public async Task<List<FldUnitViewLookupData>> GetViewLookup()
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustViewLookup = true
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.ViewLookupDataList == null)
            {
                return null;
            }
            return response.ViewLookupDataList;
        }
        
        /// <summary>
        /// Lookup list for one unit. Unlike GetById, the null check on the list comes before the
        /// lookup properties are stored, so a missing list leaves them unchanged.
        /// </summary>
        public async Task<List<LookupData>> GetLookupById(int id, bool includeLookupData, bool includeHWLookupData)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustLookup = true,
                SelectFieldUnitId = id,
                IncludeElementsLookups = includeLookupData,
                IncludeHWLookups = includeHWLookupData,
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            if (includeLookupData)
            {
                SetLookups(response);
            }
            if (includeHWLookupData)
            {
                SetHWLookups(response);
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Same as GetLookupById, but narrowed to one domain through SelectDomainId.
        /// </summary>
        public async Task<List<LookupData>> GetLookupByDomainId(int domainId, bool includeLookupData, bool includeHWLookupData)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustLookup = true,
                SelectDomainId = domainId,
                IncludeElementsLookups = includeLookupData,
                IncludeHWLookups = includeHWLookupData,
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            if (includeLookupData)
            {
                SetLookups(response);
            }
            if (includeHWLookupData)
            {
                SetHWLookups(response);
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Asks which items are used by the given entity type through JustUsingByEntityType, and
        /// returns the plain lookup list.
        /// </summary>
        public async Task<List<LookupData>> GetUseBy(IccEntityType useByEntityType)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustUsingByEntityType = useByEntityType,
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            return response.LookupDataList;
        }

        /// <summary>
        /// Returns the Id of the single entry in the user-table modules lookup for this unit. Zero
        /// means there was no usable answer, so callers must treat 0 as not found.
        /// </summary>
        public async Task<int> GetUserTableModuleId(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustUserTableModulesLookup = true,
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            // One entry gives its Id; for example a list holding one entry with Id 7 returns 7. An
            // empty list, two entries or a null list all give 0.
            if (response == null || response.LookupDataList == null || response.LookupDataList.Count != 1)
            {
                return 0;
            }
            return response.LookupDataList[0].Id;
        }

        /// <summary>
        /// Asks only for the validation list via JustValidationList, and returns null when it is
        /// absent.
        /// </summary>
        public async Task<List<FieldUnitValidationList>> GetValidationList()
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustValidationList = true,
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
            {
                return null;
            }
            return response.ValidationList;
        }

        /// <summary>
        /// Saves one field unit by sending it as a one-element list to Update. Passing null throws
        /// ArgumentNullException before any service call.
        /// </summary>
        public async Task<FieldUnit> Save(FieldUnit fieldUnit)
        {
            if (fieldUnit == null)
            {
                throw new ArgumentNullException("fieldUnit");
            }
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();

            FieldUnitRequest request = new FieldUnitRequest
            {
                FieldUnits = new List<FieldUnit>() { fieldUnit },
            };

            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.Update(request));
            Uncompress(response);
            // The service must echo back exactly one unit. Anything else gives null, even if the
            // update itself may have happened on the server.
            if (response == null || response.FieldUnits == null || response.FieldUnits.Count != 1)
            {
                return null;
            }

            return response.FieldUnits[0];
        }

        /// <summary>
        /// Saves a batch. fromField sets UpdateFromField, and the caller's list is sent as is.
        /// Returns the server's list, whose length is not checked against the input.
        /// </summary>
        public async Task<List<FieldUnit>> Save(List<FieldUnit> fieldUnits, bool fromField)
        {
            if (fieldUnits == null)
            {
                throw new ArgumentNullException("fieldUnits");
            }
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();

            FieldUnitRequest request = new FieldUnitRequest
            {
                UpdateFromField = fromField,
                FieldUnits = fieldUnits
            };

            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.Update(request));
            Uncompress(response);
            if (response == null || response.FieldUnits == null)
            {
                return null;
            }

            return response.FieldUnits;
        }

        /// <summary>
        /// Convenience overload that saves with UpdateFromField false.
        /// </summary>
        public async Task<List<FieldUnit>> Save(List<FieldUnit> fieldUnits)
        {
            return await Save(fieldUnits, false);
        }

        /// <summary>
        /// Same as the single-unit Save, except that it marks the update as coming from the field.
        /// </summary>
        public async Task<FieldUnit> SaveFromField(FieldUnit fieldUnit)
        {
            if (fieldUnit == null)
            {
                throw new ArgumentNullException("fieldUnit");
            }
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();

            FieldUnitRequest request = new FieldUnitRequest
            {
                FieldUnits = new List<FieldUnit>() { fieldUnit }
            };

            FieldUnitResponse response = null;
            
            // Set after the initializer but before the call. Only its value at the time of Update
            // matters.
            request.UpdateFromField = true;
            
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.Update(request));
            Uncompress(response);
            if (response == null || response.FieldUnits == null || response.FieldUnits.Count != 1)
            {
                return null;
            }
            return response.FieldUnits[0];
        }

        /// <summary>
        /// Starts a full download for one unit. resumeIrrigation is carried in IncludeProjectData.
        /// The response body is unpacked but not inspected; success is judged only from ErrorCode.
        /// </summary>
        public async Task<bool> FullDownload(int fieldUnitId, bool resumeIrrigation)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId,
                IncludeProjectData = resumeIrrigation
            };
            FieldUnitResponse response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.FullDownload(request));
            Uncompress(response);
            // Any ErrorCode other than None, including one left by an earlier call if the
            // inherited code does not reset it, makes this return false.
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts a full upload for one unit and reports success through ErrorCode only.
        /// </summary>
        public async Task<bool> FullUpload(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitResponse response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.FullUpload(request));
            Uncompress(response);
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the service to sample one unit. The result is true only when ErrorCode is None
        /// after the call.
        /// </summary>
        public async Task<bool> Sample(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitResponse response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.Sample(request));
            Uncompress(response);
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends ResumeIrrigation for one unit and reports success from ErrorCode.
        /// </summary>
        public async Task<bool> ResumeIrrigation(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitResponse response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.ResumeIrrigation(request));
            Uncompress(response);
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the id and state straight to the service without a request object. It uses the
        /// non-generic ExecuteAsync, so there is no response to unpack.
        /// </summary>
        public async Task<bool> UpdateDownloadStatus(int fieldUnitId, FieldUnit.DownloadState downloadState)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            await ExecuteAsync(service, async s => await s.UpdateDownloadStatus(fieldUnitId, downloadState));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Upload-state counterpart of UpdateDownloadStatus, following the same flow.
        /// </summary>
        public async Task<bool> UpdateUploadStatus(int fieldUnitId, FieldUnit.UploadState uploadState)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            await ExecuteAsync(service, async s => await s.UpdateUploadStatus(fieldUnitId, uploadState));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a raw unsigned status value for one unit. Its bit meaning is defined by the
        /// service.
        /// </summary>
        public async Task<bool> UpdateStatus(int fieldUnitId, uint status)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            await ExecuteAsync(service, async s => await s.UpdateStatus(fieldUnitId, status));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a clock command for one unit. The result comes from ErrorCode only; the response
        /// is neither unpacked nor read.
        /// </summary>
        public async Task<bool> SendClock(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            FieldUnitResponse response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.SendClock(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the summary status of one unit through SelectFieldUnitId.
        /// </summary>
        public async Task<bool> UpdateSummaryStatus(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            await ExecuteAsync<FieldUnitResponse>(service, async s => await s.UpdateSummaryStatus(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Batch form: the ids go in SelectFieldUnitIds, and a single bool covers the whole batch.
        /// </summary>
        public async Task<bool> UpdateSummaryStatus(List<int> fieldUnits)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitIds = fieldUnits
            };
            await ExecuteAsync<FieldUnitResponse>(service, async s => await s.UpdateSummaryStatus(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }
        
        #region Lookup
        /// <summary>
        /// Element lookups assigned by SetLookups. Each holds the value from the last fetch that
        /// asked for element lookups.
        /// </summary>
        public List<LookupData> CommProfilesLookup { get; set; }

        public List<LookupData> ParameterProfilesLookup { get; set; }

        public List<LookupData> SampleProfilesLookup { get; set; }

        public List<LookupData> DOLookup { get; set; }

        /// <summary>
        /// The hardware module lookups below are all assigned together by SetHWLookups from a
        /// single response.
        /// </summary>
        public List<IOModuleLookupData> HWLocalModulesLookup { get; set; }

        public List<IOModuleLookupData> HWScorpiosLookup { get; set; }

        public List<IOModuleLookupData> HWImpactsLookup { get; set; }

        public List<IOModuleLookupData> HWPiccolosLookup { get; set; }

        public List<IOModuleLookupData> HWSCCommsLookup { get; set; }

        public List<IOModuleLookupData> HWSlavesLookup { get; set; }

        public List<IOModuleLookupData> HWUserTablesLookup { get; set; }

        public List<IOModuleLookupData> HWPIUsLookup { get; set; }

        public List<IOModuleLookupData> HWSrcDecAdaptersLookup { get; set; }

        public List<IOModuleLookupData> HWSrcDecsLookup { get; set; }

        /// <summary>
        /// Assigned only by GetAll when includeOperationalDomainsLookupData is true.
        /// </summary>
        public List<LookupData> OperationalDomainsLookup { get; set; }
        #endregion

        /// <summary>
        /// Resets one unit to its default status. dontClearIrrigationProgramStatus is passed
        /// through so the server can keep program status. No result or ErrorCode check is returned.
        /// </summary>
        public async Task SetDefaultStatus(int fieldUnitId, bool dontClearIrrigationProgramStatus)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                DontClearIrrigationProgramStatus = dontClearIrrigationProgramStatus,
                SelectFieldUnitId = fieldUnitId
            };
            await ExecuteAsync(service, async s => await s.SetDefaultStatus(request));
        }

        /// <summary>
        /// Calls the service directly instead of through ExecuteAsync, so none of the handling
        /// ExecuteAsync applies to other calls happens here.
        /// </summary>
        public void RunAllMainLines(int fieldUnitID)
        {
            FieldUnitRequest request = new FieldUnitRequest { SelectFieldUnitId = fieldUnitID };
            ServiceHelper.GetService<IFieldUnitService>().RunAllMainLines(request);
        }

        /// <summary>
        /// Counterpart of RunAllMainLines, and likewise a direct service call without ExecuteAsync.
        /// </summary>
        public void StopAllMainLines(int fieldUnitID)
        {
            FieldUnitRequest request = new FieldUnitRequest { SelectFieldUnitId = fieldUnitID };
            ServiceHelper.GetService<IFieldUnitService>().StopAllMainLines(request);
        }
        
        /// <summary>
        /// Reports a cold start with the three version numbers and the event time. EventType is
        /// fixed to ColdStart, so callers do not choose it.
        /// </summary>
        public async Task HandleColdStartEvent(int id, decimal systemVersion, decimal applVersion, decimal cDataVersion, DateTime eventTime)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitEventRequest request = new FieldUnitEventRequest
            {
                Id = id,
                SystemVersion = systemVersion,
                ApplVersion = applVersion,
                CDataVersion = cDataVersion,
                Time = eventTime,
                EventType = FieldUnit.FieldUnitEvent.ColdStart
            };
            await ExecuteAsync(service, async s => await s.HandleEvent(request));
        }

        /// <summary>
        /// Reports a general event with only id, time and type. IntData is left at its default.
        /// </summary>
        public async Task HandleEvent(int fieldUnitId, FieldUnit.FieldUnitEvent fieldUnitEvent, DateTime eventTime)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitEventRequest request = new FieldUnitEventRequest
            {
                Id = fieldUnitId,
                Time = eventTime,
                EventType = fieldUnitEvent
            };
            await ExecuteAsync(service, async s => await s.HandleEvent(request));
        }

        /// <summary>
        /// Same as the three-argument HandleEvent, with an extra integer payload in IntData.
        /// </summary>
        public async Task HandleEvent(int fieldUnitId, FieldUnit.FieldUnitEvent fieldUnitEvent, DateTime eventTime, int data)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitEventRequest request = new FieldUnitEventRequest
            {
                Id = fieldUnitId,
                Time = eventTime,
                EventType = fieldUnitEvent,
                IntData = data
            };
            await ExecuteAsync(service, async s => await s.HandleEvent(request));
        }

        /// <summary>
        /// Loads units from a response the caller already holds. It does not call Uncompress, so a
        /// response carrying data only in ZipData must be unpacked first. Both lookup sets are
        /// always replaced, and a null response throws NullReferenceException.
        /// </summary>
        public List<FieldUnit> LoadFromResponse(FieldUnitResponse response)
        {
            SetLookups(response);
            SetHWLookups(response);
            return response.FieldUnits;
        }

        /// <summary>
        /// Fetches several units by id. The null check is on LookupDataList, and the value returned
        /// is response.FieldUnits, which this method does not check. SubSystemGroups is not updated
        /// here.
        /// </summary>
        public async Task<List<FieldUnit>> GetByIds(List<int> ids, bool includeLookupData, bool includeHWLookupData)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest()
            {
                JustLookup = true,
                SelectFieldUnitIds = ids,
                IncludeElementsLookups = includeLookupData,
                IncludeHWLookups = includeHWLookupData,
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
            {
                return null;
            }
            if (includeLookupData)
            {
                SetLookups(response);
            }
            if (includeHWLookupData)
            {
                SetHWLookups(response);
            }
            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            return response.FieldUnits;
        }

        /// <summary>
        /// Forwards a command answer byte to the service and returns the service's EntityDomainData
        /// directly, without unpacking or an ErrorCode check.
        /// </summary>
        public async Task<EntityDomainData> HandleCommandAnswer(FieldUnit.FieldUnitEventCommands command, int fieldUnitId, byte answer)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitCommandAnswerRequest request = new FieldUnitCommandAnswerRequest
            {
                Id = fieldUnitId,
                Answer = answer,
                Command = command
            };
            return await ExecuteAsync<EntityDomainData>(service, async s => await s.HandleCommandAnswer(request));
        }

        /// <summary>
        /// In an unchecked context, the cast from uint keeps the bits, so 4294967295 becomes -1 in
        /// Data.
        /// </summary>
        public async Task HandleReject(FieldUnit.FieldUnitReject fieldUnitReject, int id, uint data)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRejectRequest request = new FieldUnitRejectRequest
            {
                Id = id,
                Data = (int)data,
                RejectType = fieldUnitReject
            };
            await ExecuteAsync(service, async s => await s.HandleReject(request));
        }

        /// <summary>
        /// Asks the service to hold communication for one unit, reporting success via ErrorCode.
        /// </summary>
        public async Task<bool> HoldCommunication(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitId = fieldUnitId
            };
            await ExecuteAsync<FieldUnitResponse>(service, async s => await s.HoldCommunication(request));
            if (ErrorCode != SytarexServerErrorCodes.None)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the service's upload response untouched. Uncompress only handles
        /// FieldUnitResponse, so no unpacking happens here.
        /// </summary>
        public async Task<FieldUnitUploadResponse> GetAllFieldUnitElements(int fieldUnitId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitUploadRequest request = new FieldUnitUploadRequest
            {
                Id = fieldUnitId
            };
            return await ExecuteAsync<FieldUnitUploadResponse>(service, async s => await s.GetAllFieldUnitElements(request));
        }

        /// <summary>
        /// Sends a request the caller built and returns the raw upload response.
        /// </summary>
        public async Task<FieldUnitUploadResponse> UpdateFieldUnitAfterUpload(FieldUnitUploadRequest request)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            return await ExecuteAsync<FieldUnitUploadResponse>(service, async s => await s.UpdateFieldUnitAfterUpload(request));
        }

        /// <summary>
        /// Returns the ids of the units that use a given communication profile, exactly as the
        /// service returns them.
        /// </summary>
        public async Task<List<int>> GetFieldUnitIdsByCommProfileId(int commProfileId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                JustLookup = true,
                SelectCommProfileId = commProfileId
            };
            return await ExecuteAsync<List<int>>(service, async s => await s.GetIdsByCommProfile(request));
        }

        /// <summary>
        /// Nullable, so a response without a value stores null. Assigned only inside SetLookups.
        /// </summary>
        public int? IfiScorpioSystemAddress { get; set; }

        /// <summary>
        /// Sends an empty request, so the service decides which units' daily status it writes.
        /// </summary>
        public async Task WriteDailyFieldUnitsStatus()
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest();
            await ExecuteAsync<FieldUnitResponse>(service, async s => await s.WriteDailyFieldUnitsStatus(request));
        }

        /// <summary>
        /// Looks a unit up by AccessId. Both lookup sets are always requested and always stored,
        /// before the one-unit check.
        /// </summary>
        public async Task<FieldUnit> GetByAccessId(int accessId)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                AccessId = accessId,
                IncludeElementsLookups = true,
                IncludeHWLookups = true,
            };
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetData(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            SetLookups(response);
            SetHWLookups(response);
            if (response == null || response.FieldUnits == null || response.FieldUnits.Count != 1)
            {
                return null;
            }
            return response.FieldUnits[0];
        }

        /// <summary>
        /// Returns the link name-to-number map, which is null if the response carries none.
        /// </summary>
        public async Task<Dictionary<string, int>> GetAvailableLinks()
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest();
            FieldUnitResponse response = null;
            response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetAvailableLinks(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            return response.Links;
        }

        /// <summary>
        /// Returns a search string per requested unit id. Ids with no entry are simply missing from
        /// the dictionary.
        /// </summary>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IFieldUnitService service = ServiceHelper.GetService<IFieldUnitService>();
            FieldUnitRequest request = new FieldUnitRequest
            {
                SelectFieldUnitIds = ids
            };
            FieldUnitResponse response = await ExecuteAsync<FieldUnitResponse>(service, async s => await s.GetSearchStrings(request));
            Uncompress(response);
            if (response == null)
            {
                return null;
            }
            return response.SearchStrings;
        }

        /// <summary>
        /// Fills the typed properties of a response from its ZipData entries and changes nothing
        /// else. It is static, so LoadFromResponse callers and other code in the assembly can
        /// unpack a response before reading it.
        /// </summary>
        internal static void Uncompress(FieldUnitResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }

            // Each key selects the target property. Two entries for different keys fill two
            // properties, and a key matching none of the cases is skipped without error.
            foreach (int key in response.ZipData.Keys)
            {
                // Casting an int to an enum never throws, so an unknown key reaches the switch and
                // matches no case.
                switch ((FieldUnitDataType)key)
                {
                    case FieldUnitDataType.CommProfileLookup:
                        response.CommProfile_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.DigitalOutputLookup:
                        response.DO_Lookup = Utilities.Deserialize<List<DigitalOutputLookupData>>(response.ZipData[key]);
                        break;
                    // A present FieldUnits entry replaces any field-unit list the response already
                    // carried, and the same holds for every other case.
                    case FieldUnitDataType.FieldUnits:
                        response.FieldUnits = Utilities.Deserialize<List<FieldUnit>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.FieldUnitsInUploadDownload:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.GroupsHeaders:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.ImpactLookup:
                        response.Impact_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.Links:
                        response.Links = Utilities.Deserialize<Dictionary<string, int>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.LocalModuleLookup:
                        response.LocalModule_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.LookupDataList:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.OperationalDomainLookup:
                        response.OperationalDomain_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.ParamsProfileLookup:
                        response.ParametersProfile_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.PiccoloLookup:
                        response.Piccolo_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.PIULookup:
                        response.PIU_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.SampleProfileLookup:
                        response.SampleProfile_Lookup = Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.ScorpioLookup:
                        response.Scorpio_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.SearchStrings:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.SlaveLookup:
                        response.Slave_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.UserTableLookup:
                        response.UserTable_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.ValidationList:
                        response.ValidationList = Utilities.Deserialize<List<FieldUnitValidationList>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.ViewLookupDataList:
                        response.ViewLookupDataList = Utilities.Deserialize<List<FldUnitViewLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.SCCommLookup:
                        response.SCComm_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.SrcDecLookup:
                        response.SrcDec_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                    case FieldUnitDataType.SrcDecAdapterLookup:
                        response.SrcDecAdapter_Lookup = Utilities.Deserialize<List<IOModuleLookupData>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }
}
