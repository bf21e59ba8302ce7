using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    /// <summary>
    /// Client access to IDummyFlagService. Several Get methods also cache side data
    /// (upload/download state, groups, programs) in properties on this instance. Those properties
    /// change with each call and are not thread-safe to share.
    /// </summary>
    public class DummyFlagSAL : CommonSAL<IDummyFlagService>
    {
        /// <summary>
        /// Each IntBoolData holds a field unit id and IsInUploadDownload flag.
        /// Used internally for handling some calculations for UploadDownload
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }
        /// <summary>
        /// Set only by GetByFieldUnitId and GetByDomain, from the reply's GroupsHeaders.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        /// <summary>
        /// Get a specific Dummy Flag (gauge) associated with the provided Id. This is a synchronous method
        /// </summary>
        /// <param name="flagId"></param>
        /// <returns></returns>
        public DummyFlag GetSync(int flagId)
        {
            DummyFlag f = null;
            // The async Get runs on a thread-pool thread, so its continuation does not need the
            // caller's synchronization context while Wait blocks. A service exception arrives
            // wrapped in an AggregateException.
            Task.Run(async () => { f = await Get(flagId); }).Wait();
            return f;
        }

        /// <summary>
        /// Get a specific Dummy Flag (gauge) associated with the provided Id
        /// </summary>
        /// <param name="flagId"></param>
        /// <returns></returns>
        public async Task<DummyFlag> Get(int flagId)
        {
            // Each call obtains its own service instance through ServiceHelper with the same false
            // argument.
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectById = flagId;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            // Uncompress must run before the checks below. In a compressed reply DummyFlags and
            // the other fields are filled only from ZipData.
            Uncompress(list);

            // Zero matches and more than one match both return null. A caller can't tell "not
            // found" from "ambiguous" by the result alone.
            if (list == null || list.DummyFlags == null || list.DummyFlags.Count != 1)
                return null;

            // This is replaced only when exactly one flag came back. A failed lookup keeps the
            // previous value, and a reply without this list sets it to null.
            FieldUnitsInUploadDownload = list.FieldUnits_InUploadDownload;

            return list.DummyFlags[0];
        }

        /// <summary>
        /// Get a list of Dummy Flags (gauges) associated with the provided Ids
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<List<DummyFlag>> Get(List<int> ids)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectByIds = ids;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.DummyFlags == null)
                return null;

            // A null or missing DummyFlags list gives null. An empty list is returned as an empty
            // list.
            FieldUnitsInUploadDownload = list.FieldUnits_InUploadDownload;

            return list.DummyFlags;
        }
        
        /// <summary>
        /// Get a specific Dummy Flag (gauge) associated with a name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public async Task<DummyFlag> Get(string name)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectName = name;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.DummyFlags == null || list.DummyFlags.Count != 1)
                return null;

            FieldUnitsInUploadDownload = list.FieldUnits_InUploadDownload;

            return list.DummyFlags[0];
        }

        /// <summary>
        /// Get a specific Dummy Flag (gauge) based on the provided IccId and InternalNumber
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="internalNum"></param>
        /// <returns></returns>
        public async Task<DummyFlag> Get(int fieldUnitId, int internalNum)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectInternalNum = internalNum;
            r.SelectFieldUnitId = fieldUnitId;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.DummyFlags == null || list.DummyFlags.Count != 1)
                return null;

            FieldUnitsInUploadDownload = list.FieldUnits_InUploadDownload;

            return list.DummyFlags[0];
        }

        /// <summary>
        /// Get list of Dummy Flags associated with a field unit
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="includeProjectData"></param>
        /// <param name="includeIrrigationProgramData"></param>
        /// <param name="groupBy"></param>
        /// <param name="filters"></param>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        public async Task<List<DummyFlag>> GetByFieldUnitId(int fieldUnitId, bool includeProjectData, bool includeIrrigationProgramData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectFieldUnitId = fieldUnitId;
            r.IncludeProjectData = includeProjectData;
            r.IncludeProgramData = includeIrrigationProgramData;
            r.GroupBy = groupBy;
            r.Filters = filters;
            r.SortFields = sortFields;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.DummyFlags == null)
                return null;

            // These three properties are overwritten together from this reply, each possibly with
            // null. They always describe the most recent successful field unit or domain query.
            IrrigationPrograms = list.IrrigationPrograms;
            FieldUnitsInUploadDownload = list.FieldUnits_InUploadDownload;
            SubSystemGroups = list.GroupsHeaders;

            return list.DummyFlags;
        }

        /// <summary>
        /// Get list of Dummy Flags associated with a domain
        /// </summary>
        /// <param name="domainId"></param>
        /// <param name="includeProjectData"></param>
        /// <param name="includeIrrigationProgramData"></param>
        /// <param name="groupBy"></param>
        /// <param name="filters"></param>
        /// <param name="sortFields"></param>
        /// <returns></returns>
        public async Task<List<DummyFlag>> GetByDomain(int domainId, bool includeProjectData, bool includeIrrigationProgramData, IccEntityType groupBy = IccEntityType.None, List<int> filters = null, List<int> sortFields = null)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectDomainId = domainId;
            r.IncludeProjectData = includeProjectData;
            r.IncludeProgramData = includeIrrigationProgramData;
            r.GroupBy = groupBy;
            r.Filters = filters;
            r.SortFields = sortFields;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.DummyFlags == null)
                return null;

            // Overwritten as in GetByFieldUnitId, so the latest call of either method wins.
            IrrigationPrograms = list.IrrigationPrograms;
            FieldUnitsInUploadDownload = list.FieldUnits_InUploadDownload;
            SubSystemGroups = list.GroupsHeaders;

            return list.DummyFlags;
        }

        /// <summary>
        /// Get a list of Dummy Flags that contain access keys that should be validated on client.
        /// </summary>
        /// <returns></returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            // JustValidationList asks only for ValidationList. DummyFlags is not checked here.
            r.JustValidationList = true;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.ValidationList == null)
                return null;

            return list.ValidationList;
        }
        
        /// <summary>
        /// Save a Dummy Flag
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public async Task<DummyFlag> Save(DummyFlag flag)
        {
            // A null flag throws before a service is obtained or any request is built.
            if (flag == null)
                throw new ArgumentNullException("flag");

            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            // A single flag is wrapped in a one-item list because the request only carries
            // DataList.
            r.DataList = new List<DummyFlag>() { flag };

            DummyFlagResponse response = null;
            response = await ExecuteAsync(s, service => service.Update(r));
            Uncompress(response);
            
            // The saved flag comes back from the service. Callers should use the returned instance
            // rather than the one passed in.
            if (response == null || response.DummyFlags == null || response.DummyFlags.Count != 1)
                return null;

            return response.DummyFlags[0];
        }

        /// <summary>
        /// Save a list of Dummy Flags
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public async Task<List<DummyFlag>> Save(List<DummyFlag> flags)
        {
            // Plain saves send UpdateFromField as false. SaveFromField(List) sends it as true.
            return await Save(flags, false);
        }

        /// <summary>
        /// Save a list of Dummy Flags with the UpdateFromField flag turned on
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public async Task<List<DummyFlag>> SaveFromField(List<DummyFlag> flags)
        {
            return await Save(flags, true);
        }

        private async Task<List<DummyFlag>> Save(List<DummyFlag> flags, bool fromField)
        {
            // A null list throws. An empty list is still sent to the service.
            if (flags == null)
                throw new ArgumentNullException("flags");

            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.DataList = flags;
            r.UpdateFromField = fromField;

            DummyFlagResponse response = null;
            response = await ExecuteAsync(s, service => service.Update(r));
            Uncompress(response);
            
            // The returned list may differ in count from flags. It is whatever the service sent
            // back.
            if (response == null || response.DummyFlags == null)
                return null;

            return response.DummyFlags;
        }

        /// <summary>
        /// Save a Dummy Flag that has had data updated from the field unit. This will also do a Get and return
        /// any updated data that was not sent from the field unit.
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public async Task<DummyFlag> SaveFromField(DummyFlag flag)
        {
            if (flag == null)
                throw new ArgumentNullException("flag");

            // An Unchanged flag is returned as given, with no service call, so nothing is
            // refreshed from the server.
            if (flag.TrackingState == TrackableEntities.TrackingState.Unchanged)
                return flag;       // nothing to save

            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.DataList = new List<DummyFlag>() { flag };

            DummyFlagResponse list = null;
            // UpdateFromField is set before the request is sent. Unlike the list overloads, this
            // request goes through GetData rather than Update.
            r.UpdateFromField = true;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            // As in Get, anything other than exactly one returned flag gives null, even though the
            // save request itself was sent.
            if (list == null || list.DummyFlags == null || list.DummyFlags.Count != 1)
                return null;

            return list.DummyFlags[0];
        }

        /// <summary>
        /// Get a list of internal numbers & access keys with their respective field unit id.
        /// This can be for a specific field unit or all field units.
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <returns></returns>
        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectFieldUnitId = fieldUnitId;
            // JustInternalNumber limits the reply to FieldList. Whether one field unit or all are
            // returned depends on the fieldUnitId value the service receives.
            r.JustInternalNumber = true;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.FieldList == null)
                return null;

            return list.FieldList;
        }

        public async Task HandleEvent(DummyFlag.DummyFlagEvent dummyFlagEvent, int id, bool isOn, DateTime eventTime)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagEventRequest r = new DummyFlagEventRequest();
            r.EventType = dummyFlagEvent;
            r.Id = id;
            r.IsOn = isOn;
            r.Time = eventTime;

            // Nothing from the reply is read, and no result is returned to the caller.
            await ExecuteAsync(s, service => service.HandleEvent(r));
        }

        #region *** IrrigationProgram ***

        /// <summary>
        /// Gets or sets a collection of IrrigationProgram unique to a SubSystem
        /// </summary>
        public List<IrrigationProgram> IrrigationPrograms { get; set; }

        #endregion

        /// <summary>
        /// Get a specific Dummy Flag (gauge) associated with the provided access id
        /// </summary>
        /// <param name="accessId"></param>
        /// <returns></returns>
        public async Task<DummyFlag> GetByAccessId(int accessId)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.AccessId = accessId;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            // This lookup does not touch FieldUnitsInUploadDownload or the other cached lists.
            if (list == null || list.DummyFlags == null || list.DummyFlags.Count != 1)
                return null;

            return list.DummyFlags[0];
        }

        #region Lookup & Dropdown Methods

        /// <summary>
        /// Get a list of Dummy Flags that are associated with a field unit
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <returns></returns>
        public List<LookupData> GetLookupSync(int fieldUnitId)
        {
            List<LookupData> data = null;
            // Same blocking pattern as GetSync. The default domainId of 0 is passed on to
            // GetLookup.
            Task.Run(async () => { data = await GetLookup(fieldUnitId); }).Wait();
            return data;
        }

        /// <summary>
        /// Get a list of Dummy Flags that are associated with a field unit
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <returns></returns>
        public async Task<List<LookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectFieldUnitId = fieldUnitId;
            r.SelectDomainId = domainId;
            // JustLookup makes the reply carry only LookupDataList, so only that field is checked.
            r.JustLookup = true;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.LookupDataList == null)
                return null;

            return list.LookupDataList;
        }

        /// <summary>
        /// Get a list of Dummy Flags based on the provided list of flag Ids
        /// </summary>
        /// <param name="flagIds"></param>
        /// <returns></returns>
        public async Task<List<LookupData>> GetLookup(List<int> flagIds)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectByIds = flagIds;
            // Selects by id list rather than by field unit. It is checked the same way as the
            // other GetLookup.
            r.JustLookup = true;

            DummyFlagResponse list = null;
            list = await ExecuteAsync(s, service => service.GetData(r));
            Uncompress(list);

            if (list == null || list.LookupDataList == null)
                return null;

            return list.LookupDataList;
        }
        #endregion

        #region *** Sample Commands ***

        /// <summary>
        /// Sample Dummy Flags associated with a specific field unit
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="cosOnly">only sample Dummy Flags with IsCOS == true</param>
        /// <returns>true if the command was successful. To determine error, see
        /// the SAL.ErrorCode</returns>
        public bool SampleSync(int fieldUnitId, bool cosOnly = true)
        {
            bool result = false;
            // Blocks until Sample finishes. False means ErrorCode was not NoError after the call.
            Task.Run(async () => { result = await Sample(fieldUnitId, cosOnly); }).Wait();
            return result;
        }

        /// <summary>
        /// Sample Dummy Flags associated with a specific field unit
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="cosOnly">only sample Dummy Flags with IsCOS == true</param>
        /// <returns>true if the command was successful. To determine error, see
        /// the SAL.ErrorCode</returns>
        public async Task<bool> Sample(int fieldUnitId, bool cosOnly = true)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectFieldUnitId = fieldUnitId;
            // SampleWithCOS true (the default) limits sampling to flags with IsCOS set.
            r.SampleWithCOS = cosOnly;
            await ExecuteAsync(s, service => service.Sample(r));

            // The result is read from ErrorCode, not from the service reply. It depends on
            // ErrorCode describing the call made just above.
            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Sample Dummy Flags associated with a list of field units
        /// </summary>
        /// <param name="fieldUnitIds"></param>
        /// <param name="cosOnly"></param>
        /// <returns>true if the command was successful. To determine error, see
        /// the SAL.ErrorCode</returns>
        public async Task<bool> Sample(List<int> fieldUnitIds, bool cosOnly = true)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            // The whole list of field units goes in one request, and a single ErrorCode covers all
            // of them.
            r.SelectFieldUnitIds = fieldUnitIds;
            r.SampleWithCOS = cosOnly;
            await ExecuteAsync(s, service => service.Sample(r));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Sample Dummy Flags associated with a domain
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="domainId"></param>
        /// <param name="cosOnly"></param>
        /// <returns>true if the command was successful. To determine error, see
        /// the SAL.ErrorCode</returns>
        public async Task<bool> Sample(int fieldUnitId, int domainId, bool cosOnly = true)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectFieldUnitId = fieldUnitId;
            // Both field unit and domain are sent. The service decides how the two combine.
            r.SelectDomainId = domainId;
            r.SampleWithCOS = cosOnly;
            await ExecuteAsync(s, service => service.Sample(r));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }
        #endregion

        /// <summary>
        /// Update a collection of last samples. ChronDataId's can be found on Point.DataId's.
        /// </summary>
        /// <param name="idsToUpdate"></param>
        /// <returns></returns>
        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            // The ids are sent in SelectByIds, the same field used to select flags by id.
            r.SelectByIds = idsToUpdate;

            await ExecuteAsync(s, service => service.UpdateLastSample(r));
        }

        /// <summary>
        /// Get a dictionary that contain unique search strings for the provided set of flags.
        /// These search strings are used for comparison of search criteria in the DssDataStorage object.
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IDummyFlagService s = ServiceHelper.GetService<IDummyFlagService>(false);

            DummyFlagRequest r = new DummyFlagRequest();
            r.SelectByIds = ids;

            // Search strings come from a separate service call, GetSearchStrings, and may arrive
            // packed under key 6.
            DummyFlagResponse l = await ExecuteAsync(s, service => service.GetSearchStrings(r));
            Uncompress(l);

            // Only the response itself is checked. SearchStrings may still be null when it is
            // returned.
            if (l== null)
                return null;

            return l.SearchStrings;
        }

        #region ** IErrorResponse Members **
        /// <summary>
        /// Check the response to see if it was compressed. If it was, then
        /// decompress it and update all the response data.
        /// </summary>
        /// <param name="response"></param>
        internal static void Uncompress(DummyFlagResponse response)
        {
            // A null response or one with no ZipData is left as it is. That lets every caller run
            // this unconditionally, straight after ExecuteAsync, on any reply.
            if (response == null || response.ZipData == null)
                return;

            // reset the response variables with the uncompressed copies
            foreach (int k in response.ZipData.Keys)
            {
                // Each key of ZipData selects the response field its value replaces, as in case 0,
                // which fills DummyFlags. Keys with no case here are skipped without error. A key
                // that is present overwrites whatever that field already held, so a reply may send
                // some fields plain and others packed.
                switch (k)
                {
                    case 0:
                        response.DummyFlags = Utilities.Deserialize<List<DummyFlag>>(response.ZipData[k]);
                        break;
                    case 1:
                        response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[k]);
                        break;
                    case 2:
                        response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData> >(response.ZipData[k]);
                        break;
                    case 3:
                        response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[k]);
                        break;
                    case 4:
                        response.IrrigationPrograms = Utilities.Deserialize<List<IrrigationProgram>>(response.ZipData[k]);
                        break;
                    case 5:
                        response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[k]);
                        break;
                    case 6:
                        response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[k]);
                        break;
                    case 7:
                        response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[k]);
                        break;
                }
            }
        }
        #endregion
    }
}
