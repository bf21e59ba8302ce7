/*
 * Declares an asynchronous WCF contract in which four operations exchange an ImpactRequest for an
 * ImpactResponse, and HandleReject takes an ImpactRejectRequest and returns no payload. Each
 * operation lists IccServerException as a fault contract, so server errors reach the client as
 * typed faults.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IImpactService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ImpactResponse> GetData(ImpactRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ImpactResponse> GetUsedIO(ImpactRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ImpactResponse> Update(ImpactRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task HandleReject(ImpactRejectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ImpactResponse> GetSearchStrings(ImpactRequest request);
    }
}
