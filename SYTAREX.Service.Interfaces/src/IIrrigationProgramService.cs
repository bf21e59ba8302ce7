/*
 * Declares the asynchronous WCF contract for irrigation programs, in which most operations take an
 * IrrigationProgramRequest and return an IrrigationProgramResponse, so one request type carries
 * the inputs for reads, updates, control commands and daily writes alike. The event and
 * command-answer operations take their own request types and return an EntityDomainData instead,
 * and SetDefaultStatus returns no payload. Every operation declares IccServerException as its
 * fault contract, so a server-side failure reaches the client as a typed fault rather than a
 * generic one.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IIrrigationProgramService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> GetData(IrrigationProgramRequest request);

        /// <summary>
        /// Uses the same request and response types as GetData, so the lookup input and the
        /// returned program id both travel inside those shared types.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> GetProgramIdByIrrigationProgramFertId(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> Update(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> Sample(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> Irrigate(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> StopIrrigation(IrrigationProgramRequest request);

        /// <summary>
        /// Returns EntityDomainData rather than the program response, the same result type
        /// HandleCommandAnswer uses.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(IrrigationProgramEventRequest request);

        /// <summary>
        /// Returns a plain Task, but the call is still request-reply, so the caller learns of
        /// completion or of an IccServerException fault while getting no data back.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task SetDefaultStatus(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> ResetAlarm(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleCommandAnswer(IrrigationProgramCommandAnswerRequest request);

        /// <summary>
        /// Activate and DeActivate, like Suspend and Resume below, are separate operations with the
        /// same request and response types, and the contract itself sets no order between them, so
        /// any sequencing rule lives in the implementation.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> Activate(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> DeActivate(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> Suspend(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> Resume(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> GetWaitForReleaseReason(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> WriteDailyProgramsPreset(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> WriteDailyProgramsActual(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> UpdateLastSample(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> UpdateProgDescFromMainLine(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> GetSearchStrings(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> GetActiveAlarms(IrrigationProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationProgramResponse> GetIrrigationProgramsFlows(IrrigationProgramRequest request);
    }
}
