/*
 * Declares the asynchronous WCF contract for PIU entities, in which four operations exchange a
 * PIURequest for a PIUResponse and HandleEvent takes a PIUEventRequest and returns an
 * EntityDomainData. Each operation can fault with IccServerException.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IPIUService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PIUResponse> GetData(PIURequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PIUResponse> Update(PIURequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PIUResponse> Sample(PIURequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(PIUEventRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PIUResponse> GetSearchStrings(PIURequest request);
    }
}
