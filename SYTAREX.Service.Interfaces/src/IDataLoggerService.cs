/*
 * Declares a WCF contract of five operations, each able to fault with IccServerException. Four map
 * a DataLoggerRequest to a DataLoggerResponse, and HandleEvent takes a DataLoggerEventRequest and
 * returns EntityDomainData.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IDataLoggerService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataLoggerResponse> GetData(DataLoggerRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataLoggerResponse> UpdateReportMeterRecords(DataLoggerRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataLoggerResponse> Sample(DataLoggerRequest request);

        /// <summary>
        /// HandleEvent and GetData reuse names from other contracts in this namespace. WCF allows
        /// this because each action is qualified by its own contract name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(DataLoggerEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataLoggerResponse> GetTotalDataLoggersAsync(DataLoggerRequest request);
    }
}
