/*
 * WCF contract with a single operation, the only one here that is synchronous and typed by
 * interfaces.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IServerStatusService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        IServerStatusResponse GetData(IServerStatusRequest request);

    }
}
