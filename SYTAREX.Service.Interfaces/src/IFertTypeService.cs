/*
 * Declares a WCF contract with GetData, Update and GetSearchStrings, each mapping a
 * FertTypeRequest to a FertTypeResponse, with IccServerException as the declared fault detail.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFertTypeService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTypeResponse> GetData(FertTypeRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTypeResponse> Update(FertTypeRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTypeResponse> GetSearchStrings(FertTypeRequest request);
    }
}
