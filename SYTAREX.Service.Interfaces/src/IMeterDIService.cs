/*
 * Declares the asynchronous WCF contract for MeterDI entities, in which every operation except
 * HandleEvent exchanges a MeterDIRequest for a MeterDIResponse, while HandleEvent takes a
 * MeterDIEventRequest and returns an EntityDomainData. Each operation declares IccServerException
 * as its fault contract.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IMeterDIService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> GetData(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> Update(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> Sample(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(MeterDIEventRequest request);

        /// <summary>
        /// SampleFromRemote, SendCenterAlive and CloseAccDay share the general request type, so
        /// their distinct inputs must fit the fields of MeterDIRequest.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> SampleFromRemote(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> SendCenterAlive(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> UpdateLastSample(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> GetSearchStrings(MeterDIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MeterDIResponse> CloseAccDay(MeterDIRequest request);
    }
}
