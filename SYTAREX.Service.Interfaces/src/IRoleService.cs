/*
 * Declares an asynchronous WCF contract whose GetData and Update exchange a RoleRequest for a
 * RoleResponse and may fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IRoleService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<RoleResponse> GetData(RoleRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<RoleResponse> Update(RoleRequest request);
    }
}
