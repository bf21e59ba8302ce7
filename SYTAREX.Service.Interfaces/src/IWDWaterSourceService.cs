/*
 * Declares a WCF contract of five asynchronous operations, all exchanging WDWaterSourceRequest and
 * WDWaterSourceResponse. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDWaterSourceService
    {

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterSourceResponse> GetData(WDWaterSourceRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterSourceResponse> Update(WDWaterSourceRequest request);

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterSourceResponse> GetSearchStrings(WDWaterSourceRequest request);
		
		/// <summary>
		/// Resume and Disable share one signature, so a client picks between them only by the
		/// operation it calls.
		/// </summary>
		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterSourceResponse> Resume(WDWaterSourceRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterSourceResponse> Disable(WDWaterSourceRequest request);
    }
}
