/*
 * Asynchronous WCF operations over analog inputs. Every one takes the same AIRequest and returns
 * an AIResponse, so one request type carries the input of all five calls. Each declares
 * IccServerException as its fault, so a server failure reaches the client as that typed fault
 * rather than as a plain exception.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for analog inputs: data, save, sampling and search strings.
    /// </summary>
    [ServiceContract]
    public interface IAIService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AIResponse> GetData(AIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AIResponse> Update(AIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AIResponse> Sample(AIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AIResponse> UpdateLastSample(AIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AIResponse> GetSearchStrings(AIRequest request);
    }
}
