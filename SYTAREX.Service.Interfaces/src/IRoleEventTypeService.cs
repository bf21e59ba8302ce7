/*
 * Declares a synchronous WCF contract, unlike its Task-based siblings, whose GetData and Update
 * exchange a RoleEventTypeRequest for a RoleEventTypeResponse.
 */
using System.ServiceModel;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IRoleEventTypeService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        RoleEventTypeResponse GetData(RoleEventTypeRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        RoleEventTypeResponse Update(RoleEventTypeRequest request);
    }
}
