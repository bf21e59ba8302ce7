/*
 * Declares a WCF contract of five operations that each take an EventLogRequest, return an
 * EventLogResponse and declare IccServerException faults.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IEventLogService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventLogResponse> GetData(EventLogRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventLogResponse> Update(EventLogRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventLogResponse> AddEventLog(EventLogRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventLogResponse> AckEventLog(EventLogRequest request);

        /// <summary>
        /// IsEventForUsers answers through EventLogResponse like the others, so its result is read
        /// from response fields rather than from a direct return value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventLogResponse> IsEventForUsers(EventLogRequest request);
    }
}
