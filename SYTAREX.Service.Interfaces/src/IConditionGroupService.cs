/*
 * Two asynchronous WCF calls over condition groups, GetData to read and Update to save. Both share
 * ConditionGroupRequest and ConditionGroupResponse and declare IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for condition groups.
    /// </summary>
    [ServiceContract]
    public interface IConditionGroupService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ConditionGroupResponse> GetData(ConditionGroupRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ConditionGroupResponse> Update(ConditionGroupRequest request);
    }
}
