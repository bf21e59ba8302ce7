/*
 * Declares a WCF contract of three asynchronous operations over WDTicketRequest and
 * WDTicketResponse, each able to fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDTicketService
    {

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDTicketResponse> GetData(WDTicketRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDTicketResponse> Update(WDTicketRequest request);

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDTicketResponse> GetSearchStrings(WDTicketRequest request);
    }
}
