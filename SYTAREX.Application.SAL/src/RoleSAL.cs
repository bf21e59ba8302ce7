/*
 * Wraps the role service: each method builds a RoleRequest with the selector it needs, sends it
 * through ExecuteAsync, unpacks packed payloads with Uncompress and returns the matching response
 * property, or null when that property is absent. Unlike the domain wrapper, it stores nothing on
 * the instance between calls. Uncompress has to run before every null check, because the roles,
 * lookup and validation lists may arrive inside ZipData rather than in their own properties.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Helper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SRole = SYTAREX.Domain;

namespace SYTAREX.Application
{
    public class RoleSAL : CommonSAL<IRoleService>
    {
        #region Requests

        /// <summary>
        /// Returns the roles matching the filter and sort codes; null arguments are passed on,
        /// leaving those request fields null.
        /// </summary>
        public async Task<List<SRole.Role>> GetRoles(List<int> filters = null, List<int> sortFields = null)
        {
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.Filters = filters;
            request.SortFields = sortFields;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Roles == null)
                return null;
            return response.Roles;
        }

        /// <summary>
        /// Null unless exactly one role comes back for the id.
        /// </summary>
        public async Task<SRole.Role> Get(int roleId)
        {
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.SelectById = roleId;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Roles == null || response.Roles.Count != 1)
                return null;
            return response.Roles[0];
        }

        /// <summary>
        /// The service's list is returned as is; it is not matched against the requested ids.
        /// </summary>
        public async Task<List<SRole.Role>> Get(List<int> ids)
        {
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.SelectByIds = ids;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Roles == null)
                return null;
            return response.Roles;
        }

        /// <summary>
        /// Looks up a role by name through SelectName; a name that matches several roles or none
        /// yields null rather than the first hit.
        /// </summary>
        public async Task<SRole.Role> Get(string name)
        {
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.SelectName = name;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.Roles == null || response.Roles.Count != 1)
                return null;
            return response.Roles[0];
        }

        /// <summary>
        /// Only the validation list is requested (ZipData key 5); no roles are read.
        /// </summary>
        public async Task<List<NameAccessValidationList>> GetValidationList()
        {
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.JustValidationList = true;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null )
                return null;
            return response.ValidationList;
        }
        #endregion

        #region CRUD
        /// <summary>
        /// Sends one role for update and returns the service's copy, or null when the reply does
        /// not hold exactly one role.
        /// </summary>
        public async Task<SRole.Role> Save(SRole.Role role)
        {
            // Checked before any service call, so a null role never reaches the request.
            if (role == null)
                throw new ArgumentNullException("role");
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.DataList = new List<SRole.Role>() { role };
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Roles == null || response.Roles.Count != 1)
                return null;
            return response.Roles[0];
        }

        /// <summary>
        /// The caller's list is sent as DataList itself; an empty list is passed on, not rejected.
        /// </summary>
        public async Task<List<SRole.Role>> Save(List<SRole.Role> roles)
        {
            if (roles == null)
                throw new ArgumentNullException("roles");
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.DataList = roles;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.Roles == null)
                return null;
            return response.Roles;
        }

        /// <summary>
        /// Returns the flat lookup list (ZipData key 2) straight from the reply.
        /// </summary>
        public async Task<List<LookupData>> GetLookup()
        {
            var service = ServiceHelper.GetService<IRoleService>(false);
            var request = new RoleRequest();
            request.JustLookup = true;
            RoleResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null)
                return null;
            return response.LookupDataList;
        }
        #endregion


        
        /// <summary>
        /// Uses the same unpacking scheme as the domain wrapper but its own key table: here key 3
        /// means Roles, and key 0 fills FieldList with IntValidationList entries. Keys without a
        /// case are skipped, and a null response or ZipData returns at once.
        /// </summary>
        internal static void Uncompress(RoleResponse response)
        {
        if (response == null || response.ZipData == null)
        	return;

        foreach (int kind in response.ZipData.Keys)
        {
        	switch(kind)
        	{
        		case 0:
        			{
        				response.FieldList = Utilities.Deserialize<List<IntValidationList>>(response.ZipData[kind]);
        break;
}
        		case 1:
        			{
        				response.GroupsHeaders = Utilities.Deserialize<List<SYTAREX.Service.Interfaces.GroupHeader>>(response.ZipData[kind]);
        break;
}
        		case 2:
        			{
        				response.LookupDataList = Utilities.Deserialize<List<LookupData>>(response.ZipData[kind]);
        break;
}
        		case 3:
        			{
        				// Key 3 carries the roles that the Get and Save methods check after
        				// unpacking.
        				response.Roles = Utilities.Deserialize<List<SRole.Role>>(response.ZipData[kind]);
        break;
}
        		case 4:
        			{
        				response.SearchStrings = Utilities.Deserialize<Dictionary<int,string>>(response.ZipData[kind]);
        break;
}
        		case 5:
        			{
        				response.ValidationList = Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[kind]);
        				break;
}}}}
    }
}
