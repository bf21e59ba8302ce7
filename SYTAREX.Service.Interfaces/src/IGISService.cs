/*
 * Declares a WCF contract with GetData and Update, both mapping a GISRequest to a GISResponse and
 * declaring IccServerException faults.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IGISService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<GISResponse> GetData(GISRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<GISResponse> Update(GISRequest request);
    }
}
