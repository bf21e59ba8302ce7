/*
 * Declares the WCF service contract a DOValve service must implement and a client proxy must
 * match. Fifteen operations each declare IccServerException as a typed fault. Eleven take a
 * DOValveRequest and return a DOValveResponse. HandleEvent, HandleReject, HandleCommandDoneOK and
 * HandleCommandAnswerError instead take DigitalOutput event, reject or command requests, and
 * return either EntityDomainData or no data.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// The default contract name comes from the interface name, and each action name comes from the
    /// method name. Renaming either changes the wire contract that existing clients were built
    /// against.
    /// </summary>
    [ServiceContract]
    public interface IDOValveService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> GetData(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> Update(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> SrcDecFindSolenoidParameters(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> OpenManually(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> CloseManually(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> Sample(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(DigitalOutputEventRequest request);

        /// <summary>
        /// A plain Task still makes a request-reply call, because IsOneWay is not set. The caller
        /// therefore waits for completion and can receive an IccServerException fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleReject(DigitalOutputRejectRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleCommandDoneOK(DigitalOutputCommandRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> WriteDailyValvesStatus(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> UpdateLastSample(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleCommandAnswerError(DigitalOutputCommandRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> GetSearchStrings(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> InformDiagData(DOValveRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DOValveResponse> CloseAccDay(DOValveRequest request);
    }
}
