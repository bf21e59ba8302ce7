/*
 * Declares the asynchronous WCF contract for SCComm entities, in which GetData, Sample,
 * GetSearchStrings and Update exchange an SCCommRequest for an SCCommResponse, while HandleEvent
 * takes an SCCommEventRequest and returns an EntityDomainData. Each operation can fault with
 * IccServerException.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISCCommService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SCCommResponse> GetData(SCCommRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SCCommResponse> Sample(SCCommRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(SCCommEventRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SCCommResponse> GetSearchStrings(SCCommRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SCCommResponse> Update(SCCommRequest request);
    }
}
