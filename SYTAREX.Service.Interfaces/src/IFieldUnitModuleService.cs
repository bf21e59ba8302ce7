/*
 * Declares a WCF contract of five operations with IccServerException faults; four map a
 * FieldUnitModuleRequest to a FieldUnitModuleResponse.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFieldUnitModuleService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitModuleResponse> GetData(FieldUnitModuleRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitModuleResponse> Update(FieldUnitModuleRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitModuleResponse> Sample(FieldUnitModuleRequest request);

        /// <summary>
        /// HandleEvent alone takes a FieldUnitModuleEventRequest and returns EntityDomainData. The
        /// DOValve, DataLogger, FertPump and FilterProgram contracts also return that type from
        /// their HandleEvent.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(FieldUnitModuleEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitModuleResponse> GetSearchStrings(FieldUnitModuleRequest request);
    }
}
