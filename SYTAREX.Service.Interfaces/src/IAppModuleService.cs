/*
 * Two asynchronous WCF calls over application modules, GetData to read and Update to save. Both
 * share AppModuleRequest and AppModuleResponse and declare IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for application modules.
    /// </summary>
    [ServiceContract]
    public interface IAppModuleService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AppModuleResponse> GetData(AppModuleRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AppModuleResponse> Update(AppModuleRequest request);
    }
}
