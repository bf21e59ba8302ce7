/*
 * Declares a WCF contract with GetData and Update, each mapping a FieldUnitTypeRequest to a
 * FieldUnitTypeResponse and declaring an IccServerException fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFieldUnitTypeService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitTypeResponse> GetData(FieldUnitTypeRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitTypeResponse> Update(FieldUnitTypeRequest request);
    }
}
