/*
 * Declares a WCF contract of thirteen operations, each able to fault with IccServerException. Ten
 * take a FertPumpRequest: nine of these return a FertPumpResponse, and ResumeFertPump returns only
 * a bool. HandleEvent, HandleCommandAnswer and HandleReject carry their own request types and
 * return EntityDomainData, a list of it, or nothing.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFertPumpService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> GetData(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> Update(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> Sample(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> ClearAlarm(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(FertPumpEventRequest request);

        /// <summary>
        /// Returns a List of EntityDomainData, whereas the FieldUnit contract's HandleCommandAnswer
        /// returns a single item. One answer here can therefore yield several entries, or an empty
        /// list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<List<EntityDomainData>> HandleCommandAnswer(FertPumpCommandAnswerRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleReject(FertPumpRejectRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> GetFertPumpsForMainLine(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> GetFertPumpsForFertFarm(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> UpdateLastSample(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> GetSearchStrings(FertPumpRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertPumpResponse> PauseFertPump(FertPumpRequest request);

        /// <summary>
        /// Returns a bare bool instead of a FertPumpResponse. PauseFertPump and ResumeFertPump
        /// therefore give callers different result shapes, and the two must be handled separately.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<bool> ResumeFertPump(FertPumpRequest request);
    }
}
