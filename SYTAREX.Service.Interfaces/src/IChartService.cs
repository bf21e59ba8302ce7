using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for chart data of the selected channels.
    /// </summary>
    [ServiceContract]
    public interface IChartService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<ChartResponse> GetChartData(ChartRequest request);
    }
}
