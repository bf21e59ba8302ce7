/*
 * Declares a WCF contract with seven asynchronous operations, six of which exchange
 * SensorDIRequest and SensorDIResponse. HandleEvent is the exception: it takes a
 * SensorDIEventRequest and returns DataEntities.EntityDomainData. Each operation can fail with an
 * IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISensorDIService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SensorDIResponse> GetData(SensorDIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SensorDIResponse> Update(SensorDIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SensorDIResponse> Sample(SensorDIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataEntities.EntityDomainData> HandleEvent(SensorDIEventRequest request);

        /// <summary>
        /// Has the same signature as Sample, so a client reaches one or the other only through the
        /// operation it calls.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SensorDIResponse> SampleFromRemote(SensorDIRequest request);

        /// <summary>
        /// Shares SensorDIRequest with Sample and Update, so any field added to that type is
        /// visible to all three.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SensorDIResponse> UpdateLastSample(SensorDIRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<SensorDIResponse> GetSearchStrings(SensorDIRequest request);

    }
}
