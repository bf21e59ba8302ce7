/*
 * Asynchronous WCF calls over digital inputs that read, save, sample, handle events, reset
 * totalizers and give search strings. Most of them share DIRequest and DIResponse, and every one
 * declares IccServerException as its fault.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for digital inputs: data, save, sampling, events, totalizers and search strings.
    /// </summary>
    [ServiceContract]
    public interface IDIService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<DIResponse> GetData(DIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<DIResponse> Update(DIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<DIResponse> Sample(DIRequest request);

        /// <summary>
        /// Returns a bare Task, so the caller learns only that the call completed or failed with an
        /// IccServerException fault, and gets no reply data.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task SetDefaultStatus(DIRequest request);

        /// <summary>
        /// Takes its own DigitalInputEventRequest and replies with EntityDomainData rather than a
        /// DIResponse.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(DigitalInputEventRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<DIResponse> ResetTotalizers(DIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<DIResponse> UpdateLastSample(DIRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<DIResponse> GetSearchStrings(DIRequest request);
    }
}
