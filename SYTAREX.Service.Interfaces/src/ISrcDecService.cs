/*
 * Declares a WCF contract of eight asynchronous operations, six of which take SrcDecRequest and
 * return SrcDecResponse. HandleReject and HandleEvent take their own request types, and only
 * HandleEvent returns DataEntities.EntityDomainData. Every operation can report failure as an
 * IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISrcDecService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecResponse> GetData(SrcDecRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecResponse> GetUsedIO(SrcDecRequest request);

        /// <summary>
        /// Uses the same request and response types as GetData, so the two are told apart only by
        /// the operation name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecResponse> GetLookupByAdapter(SrcDecRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecResponse> Update(SrcDecRequest request);
        
        /// <summary>
        /// Returns a bare Task: the caller learns only that the call completed or faulted.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleReject(SrcDecRejectRequest request);

        /// <summary>
        /// Unlike the other operations, this one returns DataEntities.EntityDomainData rather than
        /// a SrcDecResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataEntities.EntityDomainData> HandleEvent(SrcDecEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecResponse> GetSearchStrings(SrcDecRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SrcDecResponse> Sample(SrcDecRequest request);
    }
}
