/*
 * Declares the asynchronous WCF contract for operational domains, covering reads, updates, pausing
 * and resuming, and program and main-line commands; every operation takes an
 * OperationalDomainRequest and may fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IOperationalDomainService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<OperationalDomainResponse> GetData(OperationalDomainRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<OperationalDomainResponse> Update(OperationalDomainRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<OperationalDomainResponse> PauseDomain(OperationalDomainRequest request);

        /// <summary>
        /// Returns only a bool rather than an OperationalDomainResponse, unlike its counterpart
        /// PauseDomain, so the caller gets no response data after resuming.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<bool> ResumeDomain(OperationalDomainRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<OperationalDomainResponse> UpdatePrograms(OperationalDomainRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<OperationalDomainResponse> RunMainLines(OperationalDomainRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<OperationalDomainResponse> StopMainLines(OperationalDomainRequest request);
    }
}
