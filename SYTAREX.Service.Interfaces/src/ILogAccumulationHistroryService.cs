/*
 * Declares an asynchronous WCF contract with GetData and UpdateMeterAcc, both taking a
 * LogAccumulationHistroryRequest, returning a LogAccumulationHistroryResponse and able to fault
 * with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ILogAccumulationHistroryService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogAccumulationHistroryResponse> GetData(LogAccumulationHistroryRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<LogAccumulationHistroryResponse> UpdateMeterAcc(LogAccumulationHistroryRequest request);
    }
}
