/*
 * Declares a WCF contract of seven operations, each taking an ExternalFlagRequest, returning an
 * ExternalFlagResponse and declaring an IccServerException fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IExternalFlagService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> GetData(ExternalFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> Update(ExternalFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> Sample(ExternalFlagRequest request);

        /// <summary>
        /// Open and Close share the same request and response types. The service tells them apart
        /// only by which operation the caller invokes, so a client calling the wrong one gets no
        /// type error.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> Open(ExternalFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> Close(ExternalFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> UpdateLastSample(ExternalFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<ExternalFlagResponse> GetSearchStrings(ExternalFlagRequest request);
    }
}
