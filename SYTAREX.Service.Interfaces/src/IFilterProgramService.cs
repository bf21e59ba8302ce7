/*
 * Declares a WCF contract of ten operations, each declaring an IccServerException fault. Eight map
 * a FilterProgramRequest to a FilterProgramResponse. HandleEvent takes a FilterProgramEventRequest
 * and returns EntityDomainData, and HandleReject takes a FilterProgramRejectRequest and returns
 * nothing.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFilterProgramService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> GetData(FilterProgramRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> Update(FilterProgramRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> Sample(FilterProgramRequest request);

        /// <summary>
        /// Suspend and Resume take the same request and response types, so which one runs depends
        /// only on the operation invoked.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> Suspend(FilterProgramRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> Resume(FilterProgramRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(FilterProgramEventRequest request);

        /// <summary>
        /// Returns a plain Task. Because the operation is request-reply, the caller still learns of
        /// failure through a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleReject(FilterProgramRejectRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> ResetFlushCounter(FilterProgramRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> UpdateLastSample(FilterProgramRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FilterProgramResponse> GetSearchStrings(FilterProgramRequest request);
    }
}
