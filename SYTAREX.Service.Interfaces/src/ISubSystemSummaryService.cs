/*
 * Declares a WCF contract whose four asynchronous operations all take SubSystemSummaryRequest and
 * return SubSystemSummaryResponse. Because they share one request type, the operation called
 * decides how the request is handled. Each operation can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISubSystemSummaryService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SubSystemSummaryResponse> GetData(SubSystemSummaryRequest request);
                
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SubSystemSummaryResponse> Update(SubSystemSummaryRequest request);

        /// <summary>
        /// Same signature as Update, so the two differ only in which operation a client calls.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SubSystemSummaryResponse> UpdateAllElementsStatuses(SubSystemSummaryRequest request);

        /// <summary>
        /// Also uses the shared request and response types.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SubSystemSummaryResponse> ClearAccWarnings(SubSystemSummaryRequest request);

    }
}
