/*
 * Declares a WCF contract with GetData and Sample, each taking a DriverRequest, returning a
 * DriverResponse and able to fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IDriverService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DriverResponse> GetData(DriverRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DriverResponse> Sample(DriverRequest request);
    }
}
