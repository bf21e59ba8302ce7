/*
 * Two asynchronous WCF calls over conditions, GetData to read and Update to save. Both share
 * ConditionRequest and ConditionResponse and declare IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for conditions.
    /// </summary>
    [ServiceContract]
    public interface IConditionService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ConditionResponse> GetData(ConditionRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ConditionResponse> Update(ConditionRequest request);
    }
}
