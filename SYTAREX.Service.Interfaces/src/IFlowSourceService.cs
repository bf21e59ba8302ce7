/*
 * Declares a WCF contract with GetData and Update, both mapping a FlowSourceRequest to a
 * FlowSourceResponse and declaring IccServerException as their fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFlowSourceService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FlowSourceResponse> GetData(FlowSourceRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FlowSourceResponse> Update(FlowSourceRequest request);
    }
}
