/*
 * Wraps the netProtect service for the application layer. Each public method gets the service
 * through ServiceHelper, fills one NetProtectRequest and runs it through the inherited
 * ExecuteAsync. It returns part of the response, or null when the expected part is missing. Every
 * call except SampleNow passes the response through Uncompress before reading its fields, because
 * the payload can arrive as serialized blobs in ZipData. The two list methods also copy the
 * lookups they receive into instance properties, so those properties reflect the most recent list
 * call on this instance and mean something only after one has run.
 */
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
    /// Take care of netProtect communications
    /// </summary>
    public class NetProtectSAL : CommonSAL<INetProtectService>
    {
        #region Methods

        /// <summary>
        /// Gets list of netProtects
        /// </summary>
        /// <param name="includeMetersLookup">Whether to include Meters lookup list</param>
        /// <param name="includeUsersLookup">Whether to include Users lookup list</param>
        /// <param name="filters">List of filters</param>
        /// <param name="sortFields">List of netProtect sorting Fields</param>
        /// <returns>NetProtect object</returns>
        public async Task<List<NetProtect>> GetNetProtects(bool includeMetersLookup, bool includeUsersLookup, List<int> filters = null, List<int> sortFields = null)
        {
            // Only the two include flags, the filters and the sort fields are chosen here; every
            // other request flag keeps its default, and null filters or sort fields are passed on
            // unchanged.
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            request.IncludeMetersLookup = includeMetersLookup;
            request.IncludeUsersLookup = includeUsersLookup;
            request.Filters = filters;
            request.SortFields = sortFields;
            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            // Uncompress has to run before the null checks below, because the netProtect list and
            // the lookups can be delivered inside ZipData, and only that call moves them into the
            // response properties.
            Uncompress(response);

            // When no list comes back, nothing is cached, and the lookup properties keep the
            // values from an earlier call.
            if (response == null || response.NetProtects == null)
            {
                return null;
            }

            // These assignments replace the cached lookups wholesale, with null if a list was not
            // requested or not returned; SubSystemGroups is set nowhere else, since its setter is
            // private.
            Users = response.UsersLookup;
            Project = response.Project;
            Meters = response.Meters;
            VirtualMeters = response.VirtualMeters;
            SubSystemGroups = response.GroupsHeaders;
            return response.NetProtects;
        }

        /// <summary>
        /// Gets list of netProtects
        /// </summary>
        /// <returns>Netprotect Objects with Project and Users full lookup</returns>
        public async Task<List<NetProtect>> GetNetProtectsWithFullLookup()
        {
            // Unlike GetNetProtects, this sends no filters or sort fields and asks for the full
            // meter lookup instead of the plain one, so it refreshes a different set of
            // properties.
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            request.IncludeUsersLookup = true;
            request.IncludeMetersFullLookup = true;

            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.NetProtects == null)
            {
                return null;
            }
            // Meters, VirtualMeters and SubSystemGroups are not touched here, so they still hold
            // whatever an earlier GetNetProtects call left.
            Users = response.UsersLookup;
            Project = response.Project;
            MetersFullLookup = response.MetersFullLookup;
            VirtualMetersFullLookup = response.VirtualMetersFullLookup;
            return response.NetProtects;
        }

        /// <summary>
        /// Gets a netProtect
        /// </summary>
        /// <param name="netProtectId">NetProtect identification number</param>
        /// <returns>NetProtect object</returns>
        public async Task<NetProtect> Get(int netProtectId)
        {
            // Only the Id is set and the lookup flags stay at their defaults; this method updates
            // none of the cached properties.
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            request.Id = netProtectId;
            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            // Anything other than exactly one match yields null: an unknown id gives a count of 0,
            // and a count of 2 is treated the same way instead of picking the first.
            if (response == null || response.NetProtects == null || response.NetProtects.Count != 1)
            {
                return null;
            }

            return response.NetProtects[0];
        }

        /// <summary>
        /// Gets a netProtect
        /// </summary>
        /// <param name="name">NetProtect's name</param>
        /// <returns>NetProtect object</returns>
        public async Task<NetProtect> Get(string name)
        {
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            // The match is by name through SelectName, and the same exactly-one rule as the id
            // overload applies below.
            request.SelectName = name;
            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.NetProtects == null || response.NetProtects.Count != 1)
            {
                return null;
            }

            return response.NetProtects[0];
        }


        /// <summary>
        /// Save a netProtect
        /// </summary>
        /// <param name="netProtect">NetProtect object</param>
        /// <param name="fromField">Save from field indicator</param>
        /// <returns>NetProtect object</returns>
        public async Task<NetProtect> Save(NetProtect netProtect, bool fromField)
        {
            // A null argument is rejected before any service call is made.
            if (netProtect == null)
            {
                throw new ArgumentNullException("netProtect");
            }

            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            request.FromField = fromField;
            // The single object is sent as a one-element DataList, so both Save overloads use the
            // same Update operation.
            request.DataList = new List<NetProtect>() { netProtect };

            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // The saved object is expected back as the only element; any other count returns null.
            if (response == null || response.NetProtects == null || response.NetProtects.Count != 1)
            {
                return null;
            }

            return response.NetProtects[0];
        }

        /// <summary>
        /// Save a collection of netProtects
        /// </summary>
        /// <param name="netProtects">NetProtects collection</param>
        /// <param name="fromField">Save from field indicator</param>
        /// <returns>Updated NetProtects collection</returns>
        public async Task<List<NetProtect>> Save(List<NetProtect> netProtects, bool fromField)
        {
            // Only null is rejected; an empty list is still sent to Update.
            if (netProtects == null)
            {
                throw new ArgumentNullException("netProtects");
            }

            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            request.FromField = fromField;
            // The caller's list object itself becomes DataList; it is not copied.
            request.DataList = netProtects;
            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);

            // Unlike the single-object overload, this does not compare the returned count with the
            // number sent.
            if (response == null || response.NetProtects == null)
            {
                return null;
            }

            return response.NetProtects;
        }
        /// <summary>
        /// Gets Lookup list
        /// </summary>
        /// <returns>List of LookupData objects</returns>
        public async Task<List<LookupData>> GetLookup()
        {
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            // JustLookup asks only for the lookup list, which is read from LookupDataList (ZipData
            // key 2 when packed).
            request.JustLookup = true;
            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.LookupDataList == null)
            {
                return null;
            }

            return response.LookupDataList;
        }


        /// <summary>
        /// Gets validation list
        /// </summary>
        /// <returns>List of validation lists</returns>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            // JustValidationList works like JustLookup, but for ValidationList, which is ZipData
            // key 8.
            request.JustValidationList = true;
            NetProtectResponse response = null;
            response = await base.ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);

            if (response == null || response.ValidationList == null)
            {
                return null;
            }

            return response.ValidationList;
        }


        /// <summary>
        /// Gets or sets project used to retrieve net protect list
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Gets or sets Meters refinement list
        /// </summary>
        public List<LookupData> Meters { get; set; }

        /// <summary>
        /// Gets or sets Virtual Meters refinement list
        /// </summary>
        public List<LookupData> VirtualMeters { get; set; }

        /// <summary>
        /// Gets or sets Meters FullLookup refinement list
        /// </summary>
        public List<MeterLookupData> MetersFullLookup { get; set; }

        /// <summary>
        /// Gets or sets Virtual Meters FullLookup refinement list
        /// </summary>
        public List<MeterLookupData> VirtualMetersFullLookup { get; set; }

        /// <summary>
        /// Do sample now
        /// </summary>
        /// <param name="id">NetProtect id</param>
        /// <returns>True if it was succesfull</returns>
        public async Task<bool> SampleNow(int id)
        {
            INetProtectService service = ServiceHelper.GetService<INetProtectService>(false);
            NetProtectRequest request = new NetProtectRequest();
            request.Id = id;
            NetProtectResponse response = null;
            // The response is not uncompressed, because only its presence matters: any non-null
            // response counts as success, whatever it contains.
            response = await base.ExecuteAsync(service, s => s.SampleNow(request));
            if (response == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets or sets users refinement list
        /// </summary>
        public List<LookupData> Users { get; set; }

        /// <summary>
        /// Gets or sets HardwareGrouping subSystem groups list
        /// </summary>
        public List<GroupHeader> SubSystemGroups { get; private set; }

        /// <summary>
        /// Fills the typed properties of the response from ZipData. Each integer key names one
        /// property, and its value is deserialized with Utilities.Deserialize into that property's
        /// type.
        /// </summary>
        internal static new void Uncompress(NetProtectResponse response)
        {
            // A response without ZipData is left as it is, so plain responses pass through
            // untouched.
            if (response == null || response.ZipData == null)
            {
                return;
            }

            // Keys 0 to 10 follow the alphabetical order of the property names they fill; for
            // example, key 5 fills NetProtects. A key outside that range matches no case and is
            // skipped, and a key that is absent leaves its property unchanged.
            foreach (int key in response.ZipData.Keys)
            {
                switch (key)
                {
                    case 0:
                        response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(
                            response.ZipData[key]);
                        break;
                    case 1:
                        response.GroupsHeaders = SYTAREX.Common.Utilities.Deserialize<List<GroupHeader>>(
                            response.ZipData[key]);
                        break;
                    case 2:
                        response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(
                            response.ZipData[key]);
                        break;
                    case 3:
                        response.Meters = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(
                            response.ZipData[key]);
                        break;
                    case 4:
                        response.MetersFullLookup = SYTAREX.Common.Utilities.Deserialize<List<MeterLookupData>>(
                            response.ZipData[key]);
                        break;
                    case 5:
                        response.NetProtects = SYTAREX.Common.Utilities.Deserialize<List<NetProtect>>(
                            response.ZipData[key]);
                        break;
                    case 6:
                        response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[key]);
                        break;
                    case 7:
                        // Key 7 fills UsersLookup, which the two list methods copy into Users.
                        response.UsersLookup = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[key]);
                        break;
                    case 8:
                        response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[key]);
                        break;
                    case 9:
                        response.VirtualMeters = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(
                            response.ZipData[key]);
                        break;
                    case 10:
                        // Key 10 feeds VirtualMetersFullLookup, which only
                        // GetNetProtectsWithFullLookup reads back.
                        response.VirtualMetersFullLookup = SYTAREX.Common.Utilities.Deserialize<List<MeterLookupData>>(
                            response.ZipData[key]);
                        break;
                }
            }
        }
        #endregion
    }
}
