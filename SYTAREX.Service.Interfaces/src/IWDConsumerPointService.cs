/*
 * Declares a WCF contract of five asynchronous operations, all taking WDConsumerPointRequest and
 * returning WDConsumerPointResponse. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDConsumerPointService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDConsumerPointResponse> GetData(WDConsumerPointRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDConsumerPointResponse> Update(WDConsumerPointRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDConsumerPointResponse> GetSearchStrings(WDConsumerPointRequest request);

        /// <summary>
        /// Resume and Disable share one signature, so a client chooses between them only by the
        /// operation it calls.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDConsumerPointResponse> Resume(WDConsumerPointRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDConsumerPointResponse> Disable(WDConsumerPointRequest request);
    }
}
