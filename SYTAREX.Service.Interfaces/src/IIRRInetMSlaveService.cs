/*
 * Declares a WCF service contract in which most operations take an IRRInetMSlaveRequest and answer
 * with an IRRInetMSlaveResponse, while the reject and event handlers take their own request types.
 * Every operation is asynchronous and declares IccServerException as its fault contract, so a
 * server-side failure reaches the client as a typed fault with that detail rather than a generic
 * one.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IIRRInetMSlaveService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IRRInetMSlaveResponse> GetData(IRRInetMSlaveRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IRRInetMSlaveResponse> GetUsedIO(IRRInetMSlaveRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IRRInetMSlaveResponse> Update(IRRInetMSlaveRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IRRInetMSlaveResponse> GetModulesByRouter(IRRInetMSlaveRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IRRInetMSlaveResponse> Sample(IRRInetMSlaveRequest request);

        /// <summary>
        /// Returns a bare Task, yet the operation stays request-reply, so the caller still waits
        /// for completion and can receive the declared fault.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task HandleReject(IRRInetMSlaveRejectRequest request);

        /// <summary>
        /// Returns an EntityDomainData instead of the common response type.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(IRRInetMSlaveEventRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IRRInetMSlaveResponse> GetSearchStrings(IRRInetMSlaveRequest request);
    }
}
