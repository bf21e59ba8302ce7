/*
 * Provides client-side calls for sample profiles, real-time database registration and IO module
 * types, each obtaining a service proxy from ServiceHelper and running the call through Execute or
 * ExecuteAsync inherited from CommonSAL. Every sample profile method builds a SampleProfileRequest
 * whose Id, filters or single flag picks what the service returns, awaits GetData,
 * GetFieldUnitsLookupData or Update, and passes the response to Uncompress before reading the
 * typed lists. Module types are fetched once into static fields shared by all ModuleTypeSAL
 * instances, and Get fills that cache on first use.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using SYTAREX.Service;
using SYTAREX.Service.Interfaces;
using SYTAREX.Domain;
using Microsoft.VisualStudio.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class SampleProfileSAL : CommonSAL<ISampleProfileService>
    {
        /// <summary>
        /// Returns null unless exactly one profile comes back, so both a missing id and an
        /// ambiguous match of two or more profiles give null.
        /// </summary>
        public async Task<SampleProfile> Get(int sampleProfileId)
        {
            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest() { Id = sampleProfileId };

            var response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress must run before the checks below, because the lists tested here may only
            // be filled from ZipData.
            Uncompress(response);
            if (response == null || response.SampleProfiles == null || response.SampleProfiles.Count != 1)
                return null;

            return response.SampleProfiles[0];
        }

        /// <summary>
        /// Null filters or sort fields are passed through to the request as null, leaving their
        /// handling to the service.
        /// </summary>
        public async Task<List<SampleProfile>> GetAll(List<int> filters = null, List<int> sortFields = null)
        {
            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                SortFields = sortFields,
                Filters = filters
            };

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.SampleProfiles == null)
                return null;

            return response.SampleProfiles;
        }

        public async Task<List<LookupData>> GetFieldUnitsLookup(int profileId)
        {
            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                Id = profileId
            };

            var response = await ExecuteAsync(service, s => s.GetFieldUnitsLookupData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Setting only JustLookup asks GetData for lookup entries, so the result is read from
        /// LookupDataList rather than SampleProfiles.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                JustLookup = true
            };

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        public async Task<List<LookupData>> GetUsedBy()
        {
            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                JustUsedBy = true
            };

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;

            return response.LookupDataList;
        }

        /// <summary>
        /// Same pattern as GetLookup, but the JustValidationList flag is set and the answer is read
        /// from ValidationList.
        /// </summary>
        public async Task<List<NameValidationList>> GetValidationList()
        {
            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                JustValidationList = true
            };

            var response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null)
                return null;

            return response.ValidationList;
        }

        /// <summary>
        /// The single profile is wrapped in a one-item DataList for Update, and the result is null
        /// unless exactly one profile is returned.
        /// </summary>
        public async Task<SampleProfile> Save(SampleProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                DataList = new List<SampleProfile>() { profile }
            };

            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.SampleProfiles == null || response.SampleProfiles.Count != 1)
                return null;

            return response.SampleProfiles[0];
        }

        public async Task<List<SampleProfile>> Save(List<SampleProfile> profiles)
        {
            return await Save(profiles, false);
        }

        public async Task<List<SampleProfile>> SaveFromField(List<SampleProfile> profiles)
        {
            return await Save(profiles, true);
        }

        /// <summary>
        /// Shared by Save and SaveFromField, which differ only in the UpdateFromField flag; the
        /// returned list is whatever the service sends back, not the input list.
        /// </summary>
        private async Task<List<SampleProfile>> Save(List<SampleProfile> profiles, bool fromField)
        {
            if (profiles == null)
                throw new ArgumentNullException("profiles");

            var service = Service.Helper.ServiceHelper.GetService<ISampleProfileService>(false);
            var request = new SampleProfileRequest()
            {
                DataList = profiles,
                UpdateFromField = fromField
            };

            var response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.SampleProfiles == null)
                return null;

            return response.SampleProfiles;
        }

        /// <summary>
        /// Fills the typed response properties from ZipData, where the integer key selects both the
        /// target property and the type to deserialize into; for example key 2 becomes
        /// SampleProfiles as a List of SampleProfile. Keys outside 0 to 4 are ignored, and a
        /// present key overwrites whatever value that property already held.
        /// </summary>
        internal static void Uncompress(SampleProfileResponse response)
        {
            if (response == null || response.ZipData == null)
                return;

            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.GroupsHeaders = SYTAREX.Common.Utilities.Deserialize<List<GroupHeader>>(response.ZipData[key]);
                        break;
                    case 1:
                        response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 2:
                        response.SampleProfiles = SYTAREX.Common.Utilities.Deserialize<List<SampleProfile>>(response.ZipData[key]);
                        break;
                    case 3:
                        response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 4:
                        response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameValidationList>>(response.ZipData[key]);
                        break;
                }
            }
        }
    }

    public class RealtimeDatabaseSAL : CommonSAL<IRealTimeDatabaseService>
    {
        /// <summary>
        /// Returns without calling the service when the type is null or no ids are given;
        /// properties is forwarded as it is, even when null. Execute is called without awaiting,
        /// unlike the ExecuteAsync calls elsewhere in this file.
        /// </summary>
        public void Register(Guid callbackId, Type entityType, List<int> ids, List<string> properties )
        {
            if (entityType == null)
                return;

            if (ids == null || ids.Count <=0)
                return;

            var service = Service.Helper.ServiceHelper.GetService<IRealTimeDatabaseService>(false);

            // The type is sent as its assembly-qualified name string rather than as a Type object.
            string entityTypeString = entityType.AssemblyQualifiedName;

            Execute(service, s => s.Register(callbackId, entityTypeString, ids, properties));
        }
    }

    public class ModuleTypeSAL : CommonSAL<IIOModuleTypeService>
    {
        /// <summary>
        /// Static, so the list and its index are shared across all instances and live for the rest
        /// of the process once filled.
        /// </summary>
        private static List<IOModuleType> moduleTypes;
        private static Dictionary<int, IOModuleType> moduleTypesIndex;

        public async Task<List<IOModuleType>> GetAll()
        {
            // A cached list is returned as is; later service changes are not seen.
            if (moduleTypes != null)
                return moduleTypes;

            var service = Service.Helper.ServiceHelper.GetService<IIOModuleTypeService>(false);

            moduleTypes = await ExecuteAsync(service, s => s.GetData());
            // A null result leaves both fields unset, so the next GetAll or Get call asks the
            // service again.
            if (moduleTypes == null)
                return null;

            moduleTypesIndex = new Dictionary<int, IOModuleType>();
            foreach (var moduleType in moduleTypes)
            {
                // Dictionary.Add throws ArgumentException if two module types share an Id.
                moduleTypesIndex.Add(moduleType.Id, moduleType);
            }

            return moduleTypes;
        }

        /// <summary>
        /// Looks up the module type by Id in the cached index, returning null for an unknown id or
        /// when the load returned nothing.
        /// </summary>
        public async Task<IOModuleType> Get(int id)
        {
            if (moduleTypesIndex == null)
            {
                // Fills the cache on first use; if the service returned null the index is still
                // null and the method gives null.
                await GetAll();
                if (moduleTypesIndex == null)
                    return null;
            }

            if (!moduleTypesIndex.ContainsKey(id))
                return null;

            return moduleTypesIndex[id];
        }

    }
}
