/*
 * Declares a WCF contract of five asynchronous operations, all exchanging WDDistNodeRequest and
 * WDDistNodeResponse, and each able to fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDDistNodeService
    {

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDDistNodeResponse> GetData(WDDistNodeRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDDistNodeResponse> Update(WDDistNodeRequest request);

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDDistNodeResponse> GetSearchStrings(WDDistNodeRequest request);
		
		/// <summary>
		/// Resume and Disable have identical signatures, so only the operation called separates
		/// them.
		/// </summary>
		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDDistNodeResponse> Resume(WDDistNodeRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDDistNodeResponse> Disable(WDDistNodeRequest request);
    }
}
