/*
 * Declares a WCF contract whose six operations each may fault with IccServerException; five map a
 * DummyFlagRequest to a DummyFlagResponse.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IDummyFlagService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DummyFlagResponse> GetData(DummyFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DummyFlagResponse> Update(DummyFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DummyFlagResponse> Sample(DummyFlagRequest request);

        /// <summary>
        /// HandleEvent alone takes a DummyFlagEventRequest and returns no data. Being
        /// request-reply, it still completes only after the service finishes or faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleEvent(DummyFlagEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DummyFlagResponse> UpdateLastSample(DummyFlagRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DummyFlagResponse> GetSearchStrings(DummyFlagRequest request);
    }
}
