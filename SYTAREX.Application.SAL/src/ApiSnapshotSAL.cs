/*
 * Wraps the snapshot service: each public method gets a service instance, builds a request, passes
 * it to ExecuteAsync, then runs Uncompress on the response before returning its snapshot. Reading
 * selects by client id and data id, while saving sends the snapshot as a one-item list.
 */
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Service.Helper;
using SYTAREX.Domain;

namespace SYTAREX.Application
{
    public class ApiSnapshotSAL : CommonSAL<IApiSnapshotService>
    {
        public async Task<ApiSnapshot> GetApiSnapshot(Guid clientId, int dataId)
        {
            IApiSnapshotService service = ServiceHelper.GetService<IApiSnapshotService>(false);
            ApiSnapshotRequest request = new ApiSnapshotRequest
            {
                SelectByClientId = clientId,
                SelectByDataId = dataId
            };
            ApiSnapshotResponse response = null;
            response = await ExecuteAsync(service, s => s.GetData(request));
            // Uncompress runs before the null check because it accepts a null response and may
            // fill in the snapshot that the check reads.
            Uncompress(response);
            if (response == null || response.ApiSnapshot == null)
            {
                return null;
            }
            return response.ApiSnapshot;
        }

        public async Task<ApiSnapshot> Save(ApiSnapshot apiSnapshot)
        {
            if (apiSnapshot == null)
            {
                throw new ArgumentNullException("apiSnapshot");
            }
            IApiSnapshotService service = ServiceHelper.GetService<IApiSnapshotService>(false);
            ApiSnapshotRequest request = new ApiSnapshotRequest
            {
                DataList = new List<ApiSnapshot> { apiSnapshot }
            };
            ApiSnapshotResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));
            Uncompress(response);
            // Only the response is checked here, so a response without a snapshot still yields
            // null through the property.
            if (response == null)
            {
                return null;
            }
            return response.ApiSnapshot;
        }

        private void Uncompress(ApiSnapshotResponse response)
        {
            if (response == null || response.ZipData == null)
            {
                return;
            }
            foreach (int modelId in response.ZipData.Keys)
            {
                // Only the entry keyed 0 is deserialized; it replaces any snapshot already in the
                // response, and other keys are ignored.
                if (modelId == 0)
                {
                    response.ApiSnapshot = Common.Utilities.Deserialize<ApiSnapshot>(response.ZipData[modelId]);
                }
            }
        }
    }
}
