/*
 * WCF contract with asynchronous GetData and Update over UnitRequest, both returning UnitResponse
 * or failing with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IUnitService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UnitResponse> GetData(UnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UnitResponse> Update(UnitRequest request);
    }
}
