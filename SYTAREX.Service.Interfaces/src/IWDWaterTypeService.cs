/*
 * Declares a WCF contract of three asynchronous operations over WDWaterTypeRequest and
 * WDWaterTypeResponse, each able to fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDWaterTypeService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterTypeResponse> GetData(WDWaterTypeRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterTypeResponse> Update(WDWaterTypeRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterTypeResponse> GetSearchStrings(WDWaterTypeRequest request);
    }
}
