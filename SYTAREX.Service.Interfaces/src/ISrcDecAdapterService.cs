/*
 * Declares the WCF contract for adapter calls. Every operation returns a Task and may fail with an
 * IccServerException fault. All operations except HandleEvent take a SrcDecAdapterRequest and
 * reply with SrcDecAdapterResponse, so callers tell them apart by operation name, not by request
 * shape.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Contract for one adapter type. It adds Discover and ResetAdapter on top of the usual read,
    /// update and sample set.
    /// </summary>
    [ServiceContract]
    public interface ISrcDecAdapterService
    {

        /// <summary>
        /// Reads and writes share one request type; this contract does not say which of its fields
        /// each operation uses.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecAdapterResponse> GetData(SrcDecAdapterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecAdapterResponse> Update(SrcDecAdapterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecAdapterResponse> Sample(SrcDecAdapterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecAdapterResponse> Discover(SrcDecAdapterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecAdapterResponse> ResetAdapter(SrcDecAdapterRequest request);

        /// <summary>
        /// Returns EntityDomainData rather than SrcDecAdapterResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataEntities.EntityDomainData> HandleEvent(SrcDecAdapterEventRequest request);

        /// <summary>
        /// Search strings come back in the same response type as the data, not in a separate
        /// contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecAdapterResponse> GetSearchStrings(SrcDecAdapterRequest request); 
    }
}
