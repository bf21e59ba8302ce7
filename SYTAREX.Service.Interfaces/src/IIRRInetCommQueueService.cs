/*
 * Declares a WCF contract of three operations with IccServerException faults; GetData and Update
 * map an IRRInetCommQueueRequest to an IRRInetCommQueueResponse.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IIRRInetCommQueueService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<IRRInetCommQueueResponse> GetData(IRRInetCommQueueRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<IRRInetCommQueueResponse> Update(IRRInetCommQueueRequest request);

        /// <summary>
        /// Takes only a bare int id and returns no data, so the caller gets no confirmation beyond
        /// the call completing without a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task RemoveQueueItem(int id);
    }
}
