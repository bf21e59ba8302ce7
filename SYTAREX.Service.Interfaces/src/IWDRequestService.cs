/*
 * Declares a WCF contract of six asynchronous operations, all taking WDRequestRequest and
 * returning WDRequestResponse. Because they share one request type, the operation called decides
 * how the request is read. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDRequestService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDRequestResponse> GetData(WDRequestRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDRequestResponse> Update(WDRequestRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDRequestResponse> GetSearchStrings(WDRequestRequest request);

        /// <summary>
        /// The operation name is spelled exactly as shown, and clients must call it by that name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDRequestResponse> GetAnaulConsumtionDetails(WDRequestRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDRequestResponse> GetRequestProblems(WDRequestRequest request);

        /// <summary>
        /// Has the same signature as Update, so only the operation name tells them apart.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDRequestResponse> SetRequestFlow(WDRequestRequest request);
        
    }
}
