/*
 * Declares a two-operation asynchronous WCF contract, GetData and Update, both exchanging an
 * IrrigationGroupRequest for an IrrigationGroupResponse and able to fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IIrrigationGroupService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationGroupResponse> GetData(IrrigationGroupRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<IrrigationGroupResponse> Update(IrrigationGroupRequest request);
    }
}
