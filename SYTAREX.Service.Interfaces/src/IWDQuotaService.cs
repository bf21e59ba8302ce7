/*
 * Declares a WCF contract of three asynchronous operations over WDQuotaRequest and
 * WDQuotaResponse, each able to fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDQuotaService
    {

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDQuotaResponse> GetData(WDQuotaRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDQuotaResponse> Update(WDQuotaRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDQuotaResponse> GetSearchStrings(WDQuotaRequest request);
    }
}
