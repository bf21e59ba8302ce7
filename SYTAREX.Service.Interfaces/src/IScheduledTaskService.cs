/*
 * Declares an asynchronous WCF contract whose GetData, Update and RunNow operations all exchange a
 * ScheduledTaskRequest for a ScheduledTaskResponse, each able to fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IScheduledTaskService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ScheduledTaskResponse> GetData(ScheduledTaskRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ScheduledTaskResponse> Update(ScheduledTaskRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ScheduledTaskResponse> RunNow(ScheduledTaskRequest request);
    }
}
