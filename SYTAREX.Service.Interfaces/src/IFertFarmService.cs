/*
 * Declares a WCF contract whose three operations, GetData, Update and GetSearchStrings, each map a
 * FertFarmRequest to a FertFarmResponse and may fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFertFarmService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertFarmResponse> GetData(FertFarmRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertFarmResponse> Update(FertFarmRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertFarmResponse> GetSearchStrings(FertFarmRequest request);
    }
}
