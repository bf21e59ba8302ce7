/*
 * WCF contract with one asynchronous operation, GetQuantities, which returns WaterBalanceResponse
 * or an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWaterBalanceService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WaterBalanceResponse> GetQuantities(WaterBalanceRequest request);
    }
}
