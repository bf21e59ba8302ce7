/*
 * Two asynchronous WCF calls over API snapshots, GetData to read and Update to save. Both share
 * ApiSnapshotRequest and ApiSnapshotResponse and declare IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for API snapshots.
    /// </summary>
    [ServiceContract]
    public interface IApiSnapshotService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ApiSnapshotResponse> GetData(ApiSnapshotRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ApiSnapshotResponse> Update(ApiSnapshotRequest request);
    }
}
