/*
 * Wraps IExternalFlagService calls for external flags. Each public method asks ServiceHelper for a
 * service client, fills an ExternalFlagRequest with the selectors it needs, runs the matching
 * service operation through the inherited ExecuteAsync, and then unpacks the reply with Uncompress
 * before reading it. Uncompress turns the numbered ZipData entries back into the typed lists on
 * the response, so a list read before that step would hold only what the service set directly.
 * Several reads also copy field unit and group data into the instance properties, which therefore
 * reflect the latest successful read. Blocking wrappers run the async versions on the thread pool
 * for callers that cannot await.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    /// <summary>
    /// Application Service Agent for ExternalFlag related operations.
    /// </summary>
    public class ExternalFlagSAL : CommonSAL<IExternalFlagService>
    {

        #region properties

        /// <summary>
        /// Overwritten by the four Get overloads and by GetByFieldUnitId and GetByDomain, but only
        /// when their response passes the null and count checks. A failed or non-single result
        /// leaves the previous value in place, so it may describe an earlier query.
        /// </summary>
        public List<IntBoolData> FieldUnitsInUploadDownload { get; set; }

        /// <summary>
        /// Set only by GetByFieldUnitId and GetByDomain, from the response group headers, which may
        /// be null. The private setter keeps outside code from changing it.
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        #endregion

        #region External Flag

        /// <summary>
        /// Blocking form of Get(int). The async call runs on a thread pool thread so its
        /// continuations do not need the caller's synchronization context. Wait blocks until it
        /// ends and surfaces any exception wrapped in an AggregateException.
        /// </summary>
        public ExternalFlag GetSync(int flagId)
        {
            ExternalFlag f = null;
            Task.Run(async () => { f = await Get(flagId); }).Wait();
            return f;
        }

        /// <summary>
        /// Retrieve (asynchronously) an external flag by the database id.
        /// </summary>
        /// <param name="flagId">The database id of the flag to retrieve.</param>
        /// <returns>The flag that matches the id or null.</returns>
        public async Task<ExternalFlag> Get(int flagId)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest { SelectById = flagId };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            // Must run before the checks below, because ExternalFlags may arrive only inside
            // ZipData key 0 and would otherwise still be null here.
            Uncompress(response);

            // Exactly one match is required. An empty list, or two flags returned for the id, both
            // yield null, and in those cases FieldUnitsInUploadDownload is not updated.
            if (null == response ||
                null == response.ExternalFlags ||
                1 != response.ExternalFlags.Count)
            {
                return null;
            }

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.ExternalFlags[0];
        }

        /// <summary>
        /// Retrieve (asynchronously) the external flags by their database ids.
        /// </summary>
        /// <param name="ids">The database ids of the flags to retrieve.</param>
        /// <returns>The flags that match the ids or null.</returns>
        public async Task<List<ExternalFlag>> Get(List<int> ids)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest { SelectByIds = ids };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            // Unlike the single-flag lookups, any count is accepted, so an empty list comes back
            // as an empty list rather than null. Null means there was no response or no flag list.
            if (null == response || null == response.ExternalFlags)
            {
                return null;
            }

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.ExternalFlags;
        }

        /// <summary>
        /// Retrieve (asynchronously) the external flag identified by the given name.
        /// </summary>
        /// <param name="name">The name of the flag to retrieve.</param>
        /// <returns>The flag that matches given name or null.</returns>
        public async Task<ExternalFlag> Get(string name)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest { SelectName = name };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            // Same exactly-one rule as Get(int): if the name matches no flag, or more than one,
            // the caller gets null.
            if (null == response ||
                null == response.ExternalFlags ||
                1 != response.ExternalFlags.Count)
            {
                return null;
            }

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.ExternalFlags[0];
        }

        /// <summary>
        /// Retrieve (asynchronously) an external flag by the field unit id and the internal number identifier.
        /// </summary>
        /// <param name="fieldUnitId">The database id of the field unit the flag belongs to.</param>
        /// <param name="internalNum">The internal number of the flag to retrieve.</param>
        /// <returns>The external flag that matches the given criteria or null.</returns>
        public async Task<ExternalFlag> Get(int fieldUnitId, int internalNum)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // Both selectors travel in one request, so the service is asked for the flag with this
            // internal number within this field unit.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectInternalNum = internalNum,
                SelectFieldUnitId = fieldUnitId
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            if (null == response ||
                null == response.ExternalFlags ||
                1 != response.ExternalFlags.Count)
            {
                return null;
            }

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;

            return response.ExternalFlags[0];
        }

        /// <summary>
        /// Retrieve (asynchronously) the external flags using the field unit id.
        /// </summary>
        /// <param name="fieldUnitId">The field unit id.</param>
        /// <param name="includeProjectData">Include data from the relative Project Tables.</param>
        /// <returns>All the external flags that belong to a field unit.</returns>
        public async Task<List<ExternalFlag>> GetByFieldUnitId(int fieldUnitId,
                                                                bool includeProjectData,
                                                                IccEntityType groupBy = IccEntityType.All,
                                                                List<int> filters = null,
                                                                List<int> sortFields = null)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // groupBy defaults to IccEntityType.All, and the filter and sort lists default to
            // null. They are passed through unchanged for the service to apply.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectFieldUnitId = fieldUnitId,
                IncludeProjectData = includeProjectData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            // Null only when there is no response or no flag list. An empty list is returned as is
            // and still refreshes both properties below.
            if (null == response || null == response.ExternalFlags)
            {
                return null;
            }

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            // Only the list-by-field-unit and list-by-domain reads refresh the group headers. A
            // null GroupsHeaders in the reply clears any earlier value.
            SubSystemGroups = response.GroupsHeaders;

            return response.ExternalFlags;
        }

        /// <summary>
        /// Retrieve (asynchronously) the external flags using the domain id.
        /// </summary>
        /// <param name="domainId">The domain id.</param>
        /// <param name="includeProjectData">Include data from the relative Project Tables.</param>
        /// <returns>All the external flags that belong to a domain.</returns>
        public async Task<List<ExternalFlag>> GetByDomain(int domainId,
                                                                bool includeProjectData,
                                                                IccEntityType groupBy = IccEntityType.All,
                                                                List<int> filters = null,
                                                                List<int> sortFields = null)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectDomainId = domainId,
                IncludeProjectData = includeProjectData,
                GroupBy = groupBy,
                Filters = filters,
                SortFields = sortFields
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            // Same null rule as GetByFieldUnitId; the two methods differ only in selecting by
            // domain instead of field unit.
            if (null == response || null == response.ExternalFlags)
            {
                return null;
            }

            FieldUnitsInUploadDownload = response.FieldUnits_InUploadDownload;
            SubSystemGroups = response.GroupsHeaders;

            return response.ExternalFlags;
        }

        /// <summary>
        /// Retrieve (asynchronously) the validation list.
        /// </summary>
        /// <returns>The external flag validation list.</returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // JustValidationList asks for the validation list alone, so the answer is read from
            // ValidationList (ZipData key 6) rather than ExternalFlags.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                JustValidationList = true
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            // No flag properties are touched here, so FieldUnitsInUploadDownload and
            // SubSystemGroups keep their previous values.
            if (null == response || null == response.ValidationList)
            {
                return null;
            }

            return response.ValidationList;
        }

        /// <summary>
        /// Blocking form of Save(ExternalFlag), built the same way as GetSync. An
        /// ArgumentNullException from the async method reaches the caller inside an
        /// AggregateException.
        /// </summary>
        public ExternalFlag SaveSync(ExternalFlag flag)
        {
            ExternalFlag f = null;
            Task.Run(async () => { f = await Save(flag); }).Wait();
            return f;
        }

        /// <summary>
        /// Save an external flag (asynchronously). 
        /// </summary>
        /// <param name="flag">The external flag to save.</param>
        /// <returns>The newly saved and refreshed external flag.</returns>
        public async Task<ExternalFlag> Save(ExternalFlag flag)
        {
            // A null flag is rejected here, before any service client is fetched.
            if (null == flag) throw new ArgumentNullException(nameof(flag));

            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest {
                                                                  DataList = new List<ExternalFlag>() { flag }
                                                                  
            };

            ExternalFlagResponse response = null;

            // Update is the write operation. Its reply carries the stored flags back, which is why
            // the result is read from ExternalFlags as in a lookup.
            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Update(request)
            );

            Uncompress(response);

            // If the reply does not hold exactly one flag, the caller gets null for the save.
            if (null == response ||
                null == response.ExternalFlags ||
                1 != response.ExternalFlags.Count)
            {
                return null;
            }

            return response.ExternalFlags[0];
        }

        /// <summary>
        /// Save a list of external flags (asynchronously). 
        /// </summary>
        /// <param name="flags">The external flags to save.</param>
        /// <returns>The newly saved and refreshed external flags.</returns>
        public async Task<List<ExternalFlag>> Save(List<ExternalFlag> flags)
        {
            // The public list saves differ only in the UpdateFromField flag passed to the private
            // overload: false here, true in SaveFromField.
            return await Save(flags, false);
        }

        public async Task<List<ExternalFlag>> SaveFromField(List<ExternalFlag> flags)
        {
            return await Save(flags, true);
        }

        /// <summary>
        /// Save a list of external flags (asynchronously). 
        /// </summary>
        /// <param name="flags">The external flags to save.</param>
        /// <param name="fromField">Whether the update comes from the field.</param>
        /// <returns>The newly saved and refreshed external flags.</returns>
        private async Task<List<ExternalFlag>> Save(List<ExternalFlag> flags, bool fromField)
        {
            // An empty list is not rejected and is sent to the service as it is.
            if (null == flags) throw new ArgumentNullException(nameof(flags));

            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                UpdateFromField = fromField,
                DataList = flags
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Update(request)
            );

            Uncompress(response);

            // Any number of returned flags is accepted here, unlike the single-flag Save, which
            // insists on exactly one.
            if (null == response ||
                null == response.ExternalFlags)
            {
                return null;
            }

            return response.ExternalFlags;
        }

        #endregion

        #region internal number

        public async Task<List<IntValidationList>> GetInternalNumbers(int fieldUnitId)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // JustInternalNumber switches the reply to FieldList (ZipData key 1), which holds the
            // IntValidationList entries for the given field unit.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectFieldUnitId = fieldUnitId,
                JustInternalNumber = true
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            if (null == response || null == response.FieldList)
            {
                return null;
            }

            return response.FieldList;
        }

        #endregion

        #region shared

        /// <summary>
        /// Always passes domain 0, the same value as GetLookup's default.
        /// </summary>
        public List<LookupData> GetLookupSync(int fieldUnitId)
        {
            List<LookupData> data = null;
            Task.Run(async () => { data = await GetLookup(fieldUnitId, 0); }).Wait();
            return data;
        }

        public async Task<List<LookupData>> GetLookup(int fieldUnitId, int domainId = 0)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // JustLookup makes the service answer in LookupDataList (ZipData key 4) instead of
            // full flags. A domainId of 0 is sent like any other value.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectFieldUnitId = fieldUnitId,
                SelectDomainId = domainId,
                JustLookup = true
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            if (null == response || null == response.LookupDataList)
            {
                return null;
            }

            return response.LookupDataList;
        }

        #endregion

        /// <summary>
        /// Blocking form of Sample(int), built like the other sync wrappers. It returns false on a
        /// non-successful code, and it throws only if the async call throws.
        /// </summary>
        public bool SampleSync(int fieldUnitId)
        {
            bool result = false;
            Task.Run(async () => { result = await Sample(fieldUnitId); }).Wait();
            return result;
        }

        /// <summary>
        /// Sample Subsystem for Flag
        /// </summary>
        /// <param name="fieldUnitId">Field Unit Id</param>
        /// <returns>If Server Operation was successful</returns>
        public async Task<bool> Sample(int fieldUnitId)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectFieldUnitId = fieldUnitId
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Sample(request)
            );

            // The result is decompressed, but its data is not used here.
            Uncompress(response);

            // Success is judged from ErrorCode rather than from the response. Any code other than
            // Operation_Successful gives false.
            if (ErrorCode != SytarexServerErrorCodes.Operation_Successful)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sample Subsystem for Flag
        /// </summary>
        /// <param name="fieldUnitIds">List of Field Unit Ids</param>
        /// <returns>If Server Operation was successful</returns>
        public async Task<bool> Sample(List<int> fieldUnitIds)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // All field units are sent in one request instead of one call each. Success is judged
            // from ErrorCode as in the single-unit form.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectFieldUnitIds = fieldUnitIds
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Sample(request)
            );

            Uncompress(response);

            if (ErrorCode != SytarexServerErrorCodes.Operation_Successful)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Sample Subsystem for Flag
        /// </summary>
        /// <param name="fieldUnitId">Field Unit Id</param>
        /// <param name="domainId">Domain Id</param>
        /// <returns>If Server Operation was successful</returns>
        public async Task<bool> Sample(int fieldUnitId, int domainId)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // Field unit and domain go together in one request; the outcome is again read from
            // ErrorCode only.
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectFieldUnitId = fieldUnitId,
                SelectDomainId = domainId
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Sample(request)
            );

            Uncompress(response);

            if (ErrorCode != SytarexServerErrorCodes.Operation_Successful)
            {
                return false;
            }
            return true;
        }

        public async Task<bool> Open(int id)
        {
            // Unlike the other calls, Open passes Source to ServiceHelper along with false.
            // Success is judged from ErrorCode, not the reply.
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(Source, false);
            var request = new ExternalFlagRequest() { SelectById = id };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Open(request)
            );

            Uncompress(response);

            if (ErrorCode != SytarexServerErrorCodes.Operation_Successful)
            {
                return false;
            }
            return true;
        }


        public async Task<bool> Close(int id)
        {
            // Built like Open, with Source passed to ServiceHelper, but it invokes the service's
            // Close operation.
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(Source, false);
            var request = new ExternalFlagRequest() { SelectById = id };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.Close(request)
            );

            Uncompress(response);

            if (ErrorCode != SytarexServerErrorCodes.Operation_Successful)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same lookup mode as GetLookup(int, int), but selected by flag ids instead of field unit
        /// and domain.
        /// </summary>
        public async Task<List<LookupData>> GetLookup(List<int> list)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest
            {
                SelectByIds = list,
                JustLookup = true
            };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            if (null == response || null == response.LookupDataList)
            {
                return null;
            }

            return response.LookupDataList;
        }

        public async Task<ExternalFlag> GetByAccessId(int accessId)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            // Unlike the other single-flag reads, this one leaves FieldUnitsInUploadDownload
            // untouched. It applies the same exactly-one rule.
            ExternalFlagRequest request = new ExternalFlagRequest { AccessId = accessId };

            ExternalFlagResponse response = null;

            response = await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.GetData(request)
            );

            Uncompress(response);

            if (null == response ||
                null == response.ExternalFlags ||
                1 != response.ExternalFlags.Count)
            {
                return null;
            }

            return response.ExternalFlags[0];
        }

        public async Task UpdateLastSample(List<int> idsToUpdate)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            ExternalFlagRequest request = new ExternalFlagRequest { SelectByIds = idsToUpdate };

            // The reply is neither decompressed nor inspected, so this method reports no result to
            // its caller beyond completing.
            await ExecuteAsync<ExternalFlagResponse>(serviceClient,
                  s => s.UpdateLastSample(request));
        }

        public async Task<Dictionary<int, string>> GetSearchStrings(List<int> ids)
        {
            IExternalFlagService serviceClient = ServiceHelper.GetService<IExternalFlagService>(false);
            var request = new ExternalFlagRequest { SelectByIds = ids };

            var response = await ExecuteAsync<ExternalFlagResponse>(serviceClient, s => s.GetSearchStrings(request));
            Uncompress(response);

            // The null-conditional read returns null when no response came back. SearchStrings is
            // filled from ZipData key 5 by the Uncompress call above.
            return response?.SearchStrings;
        }

        #region Helpers

        /// <summary>
        /// Each ZipData entry is keyed by a number from 0 to 6 that picks the response property it
        /// is deserialized into; the switch skips any other key. For example, a ZipData holding
        /// keys 0 and 2 fills ExternalFlags and FieldUnits_InUploadDownload, while FieldList,
        /// GroupsHeaders and the rest keep whatever the service set directly. A deserialized value
        /// replaces any value already in that property.
        /// </summary>
        internal static void Uncompress(ExternalFlagResponse response)
        {
            // A missing response or missing ZipData is not an error; the response is left as it
            // came. This lets callers pass the raw result of ExecuteAsync without checking it
            // first.
            if (null == response || null == response.ZipData)
            {
                return;
            }

            foreach (int i in response.ZipData.Keys)
            {
                switch (i)
                {
                    case 0:
                        {
                            // Utilities.Deserialize rebuilds the typed object from the stored
                            // entry. Each case differs only in its target type and property.
                            response.ExternalFlags = Utilities.Deserialize<List<ExternalFlag>>(response.ZipData[i]);
                        }
                        break;

                    case 1:
                        {
                            response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[i]);
                        }
                        break;

                    case 2:
                        {
                            response.FieldUnits_InUploadDownload = Utilities.Deserialize<List<IntBoolData>>(response.ZipData[i]);
                        }
                        break;

                    case 3:
                        {
                            response.GroupsHeaders = Utilities.Deserialize<List<GroupHeader>>(response.ZipData[i]);
                        }
                        break;

                    case 4:
                        {
                            response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[i]);
                        }
                        break;

                    case 5:
                        {
                            response.SearchStrings = Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[i]);
                        }
                        break;

                    case 6:
                        {
                            response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[i]);
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
