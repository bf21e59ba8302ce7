/*
 * Declares a WCF contract with GetData and Update, both mapping an EventTypeRequest to an
 * EventTypeResponse and declaring IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IEventTypeService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventTypeResponse> GetData(EventTypeRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventTypeResponse> Update(EventTypeRequest request);
    }
}
