/*
 * Declares a WCF contract of five asynchronous operations, all exchanging VirtualAIRequest and
 * VirtualAIResponse. Sharing one request type means the operation called decides what the service
 * does with it. Each operation can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IVirtualAIService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualAIResponse> GetData(VirtualAIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualAIResponse> Update(VirtualAIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualAIResponse> Sample(VirtualAIRequest request);

        /// <summary>
        /// Has the same signature as Sample and Update, so only the operation name tells them
        /// apart.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualAIResponse> UpdateLastSample(VirtualAIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualAIResponse> GetSearchStrings(VirtualAIRequest request);

    }
}
