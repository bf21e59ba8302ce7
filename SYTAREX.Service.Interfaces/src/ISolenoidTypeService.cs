/*
 * WCF contract with asynchronous GetData and Update over SolenoidTypeRequest, each returning
 * SolenoidTypeResponse or an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISolenoidTypeService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SolenoidTypeResponse> GetData(SolenoidTypeRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SolenoidTypeResponse> Update(SolenoidTypeRequest request);

    }
}
