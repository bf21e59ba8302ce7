/*
 * Asynchronous WCF operations over analog outputs. Each declares IccServerException as its fault,
 * so a server error reaches the client as that typed fault. Six of the seven calls share AORequest
 * and AOResponse, so one request type carries their inputs. Command answers alone use a request
 * type of their own.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for analog outputs: data, save, set value, sampling, command answers and search strings.
    /// </summary>
    [ServiceContract]
    public interface IAOService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AOResponse> GetData(AORequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AOResponse> Update(AORequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AOResponse> SetValue(AORequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AOResponse> Sample(AORequest request);

        /// <summary>
        /// Unlike the other calls, this one takes an AOCommandAnswerRequest and replies with
        /// EntityDomainData, not with an AOResponse.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleCommandAnswer(AOCommandAnswerRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AOResponse> UpdateLastSample(AORequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<AOResponse> GetSearchStrings(AORequest request);
    }
}
