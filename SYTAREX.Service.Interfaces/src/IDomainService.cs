/*
 * Declares a WCF contract of three DomainRequest operations with IccServerException faults;
 * GetData and Update return a DomainResponse.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IDomainService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DomainResponse> GetData(DomainRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DomainResponse> Update(DomainRequest request);

        /// <summary>
        /// Returns no data, but the call is still request-reply, so failures reach the caller as
        /// faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task UpdateSummaryStatus(DomainRequest request);
    }
}
