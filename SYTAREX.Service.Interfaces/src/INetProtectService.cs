/*
 * Declares a three-operation asynchronous WCF contract, GetData, Update and SampleNow, each
 * exchanging a NetProtectRequest for a NetProtectResponse and able to fault with
 * IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface INetProtectService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<NetProtectResponse> GetData(NetProtectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<NetProtectResponse> Update(NetProtectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<NetProtectResponse> SampleNow(NetProtectRequest request);
    }
}
