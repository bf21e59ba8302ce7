/*
 * Client-side calls to the flow source service. Each public method builds a FlowSourceRequest,
 * sets the fields that pick the kind of query, and sends it through ExecuteAsync to GetData or
 * Update. It then passes the reply to Uncompress before reading anything from it. Uncompress turns
 * the keyed blobs in ZipData into the typed lists on the response, so the lists are read only
 * after that step. A null reply or a missing list gives null, and the Save methods throw
 * ArgumentNullException for a null argument.
 */
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class FlowSourceSAL : CommonSAL<IFlowSourceService>
    {
        /// <summary>
        /// Set only by GetFlowSources, from a reply that held flow sources. A call that gets
        /// nothing back leaves the earlier value in place.
        /// </summary>
        public List<LookupData> Users { get; set; }
        /// <summary>
        /// Fetches flow sources, optionally filtered and sorted by the given integer codes, and
        /// keeps the reply's Users in the property above. Null filter or sort lists go into the
        /// request unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FlowSource>> GetFlowSources(List<int> filters = null, List<int> sortFields = null)
        {
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.Filters = filters;
            request.SortFields = sortFields;
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.GetData(request));
            // Uncompress returns at once on a null reply, so it can run before the null check. It
            // has to run before FlowSources is read, because ZipData entries overwrite the
            // response's plain properties.
            Uncompress(response);
            if (response == null || response.FlowSources == null) { return null; }
            // Assigned only after the null check, so a failed fetch does not clear the previous
            // user list.
            Users = response.Users;
            return response.FlowSources;
        }

        /// <summary>
        /// Returns null unless the reply holds exactly one flow source. A reply with 0 items or
        /// with 2 items both give null.
        /// </summary>
        public async System.Threading.Tasks.Task<FlowSource> Get(int flowSourceId)
        {
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.SelectById = flowSourceId;
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FlowSources == null || response.FlowSources.Count != 1) { return null; }
            return response.FlowSources[0];
        }

        public async System.Threading.Tasks.Task<List<FlowSource>> Get(List<int> ids)
        {
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.SelectByIds = ids;
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.FlowSources == null) { return null; }
            return response.FlowSources;
        }

        /// <summary>
        /// Reads ValidationList, which Uncompress fills from the NameAccessValidationList key, not
        /// from the ValidationList key.
        /// </summary>
        public async System.Threading.Tasks.Task<List<NameAccessValidationList>> GetValidationList()
        {
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.JustValidationList = true;
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.ValidationList == null) { return null; }
            return response.ValidationList;
        }

        /// <summary>
        /// Wraps the single item in a one-element list for Update. It returns the item from the
        /// reply, or null when the reply does not hold exactly one.
        /// </summary>
        public async System.Threading.Tasks.Task<FlowSource> Save(FlowSource flowSource)
        {
            if (flowSource == null) { throw new System.ArgumentNullException("flowSource"); }
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.DataList = new List<FlowSource>() { flowSource };
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.FlowSources == null || response.FlowSources.Count != 1) { return null; }
            return response.FlowSources[0];
        }

        /// <summary>
        /// Batch form of Save: the caller's list is placed into the request directly.
        /// </summary>
        public async System.Threading.Tasks.Task<List<FlowSource>> Save(List<FlowSource> flowSources)
        {
            if (flowSources == null) { throw new System.ArgumentNullException("flowSources"); }
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.DataList = flowSources;
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.Update(request));
            Uncompress(response);
            if (response == null || response.FlowSources == null) { return null; }
            return response.FlowSources;
        }

        public async System.Threading.Tasks.Task<List<LookupData>> GetLookup()
        {
            var clientProxy = ServiceHelper.GetService<IFlowSourceService>();
            var request = new SYTAREX.Service.Interfaces.FlowSourceRequest();
            request.JustLookup = true;
            FlowSourceResponse response = null;
            response = await ExecuteAsync<FlowSourceResponse>(clientProxy, s => s.GetData(request));
            Uncompress(response);
            if (response == null || response.LookupDataList == null) { return null; }
            return response.LookupDataList;
        }

        /// <summary>
        /// Deserializes each ZipData entry into its matching typed property. Keys not named in the
        /// switch are ignored, and a null reply or null ZipData leaves the response as it was.
        /// </summary>
        internal static void Uncompress(FlowSourceResponse response)
        {
            if (response == null || response.ZipData == null) { return; }
            foreach (int d in response.ZipData.Keys)
            {
                switch (d)
                {
                    // This key fills FieldList; ValidationList itself comes from the
                    // NameAccessValidationList key further down.
                    case (int)FlowSourceResponse.DataTypeEnum.ValidationList: { response.FieldList = SYTAREX.Common.Utilities.Deserialize<List<IntValidationList>>(response.ZipData[d]); break; }
                    case (int)FlowSourceResponse.DataTypeEnum.FlowSourceLookup: { response.LookupDataList = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[d]); break; }
                    case (int)FlowSourceResponse.DataTypeEnum.SearchStrings: { response.SearchStrings = SYTAREX.Common.Utilities.Deserialize<Dictionary<int, string>>(response.ZipData[d]); break; }
                    case (int)FlowSourceResponse.DataTypeEnum.FlowSource: { response.FlowSources = SYTAREX.Common.Utilities.Deserialize<List<FlowSource>>(response.ZipData[d]); break; }
                    case (int)FlowSourceResponse.DataTypeEnum.NameAccessValidationList: { response.ValidationList = SYTAREX.Common.Utilities.Deserialize<List<NameAccessValidationList>>(response.ZipData[d]); break; }
                    case (int)FlowSourceResponse.DataTypeEnum.UserLookup: { response.Users = SYTAREX.Common.Utilities.Deserialize<List<LookupData>>(response.ZipData[d]); break; }
                }
            }
        }
    }

}
