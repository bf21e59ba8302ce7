/*
 * Declares a WCF contract of four asynchronous operations, all taking WDMessageRequest and
 * returning WDMessageResponse. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDMessageService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDMessageResponse> GetData(WDMessageRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDMessageResponse> Update(WDMessageRequest request);

        /// <summary>
        /// Uses the same request and response types as Update.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDMessageResponse> Ack(WDMessageRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDMessageResponse> GetSearchStrings(WDMessageRequest request);        
    }
}
