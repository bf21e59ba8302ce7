/*
 * Declares a WCF contract with GetData and Update, both mapping an EventGroupRequest to an
 * EventGroupResponse and declaring IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IEventGroupService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventGroupResponse> GetData(EventGroupRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EventGroupResponse> Update(EventGroupRequest request);
    }
}
