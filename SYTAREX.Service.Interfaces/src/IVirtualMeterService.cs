/*
 * Declares a WCF contract of six asynchronous operations, five of which exchange
 * VirtualMeterRequest and VirtualMeterResponse. HandleEvent instead takes VirtualMeterEventRequest
 * and returns DataEntities.EntityDomainData. Each operation can fail with an IccServerException
 * fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IVirtualMeterService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualMeterResponse> GetData(VirtualMeterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualMeterResponse> Update(VirtualMeterRequest request);

        /// <summary>
        /// Its return type differs from the rest of this contract: DataEntities.EntityDomainData,
        /// not VirtualMeterResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<DataEntities.EntityDomainData> HandleEvent(VirtualMeterEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualMeterResponse> Sample(VirtualMeterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualMeterResponse> UpdateLastSample(VirtualMeterRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<VirtualMeterResponse> GetSearchStrings(VirtualMeterRequest request);

    }
}
