/*
 * Declares the asynchronous WCF contract for main lines, covering reads, updates, run and stop
 * commands, alarm resets, daily status writes and moves. Most operations exchange a
 * MainLineRequest for a MainLineResponse, while the event, command-answer, reject and move
 * operations take dedicated request types. Every operation declares IccServerException as its
 * fault contract.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IMainLineService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> GetData(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> Update(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> Sample(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> Run(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> Stop(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> ResetAlarm(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> ResetAlarmAllMainLines(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(MainLineEventRequest request);

        /// <summary>
        /// Returns a list of EntityDomainData, unlike the single entity HandleEvent returns, so one
        /// command answer can yield several entities or none.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<List<EntityDomainData>> HandleCommandAnswer(MainLineCommandAnswerRequest request);

        /// <summary>
        /// Returns a plain Task with no payload; as a request-reply operation it still reports
        /// failure through the IccServerException fault.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task HandleReject(MainLineRejectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> WriteDailyMainLinesStatus(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> UpdateLastSample(MainLineRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> GetSearchStrings(MainLineRequest request);

        /// <summary>
        /// The only operation taking a MainLineMoveRequest, while still answering with the common
        /// MainLineResponse.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> MoveMainLine(MainLineMoveRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<MainLineResponse> UpdateMainLineStatusToMembers(MainLineRequest request);
    }
}
