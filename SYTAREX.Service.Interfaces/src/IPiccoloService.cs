/*
 * Declares the asynchronous WCF contract for Piccolo entities, in which most operations exchange a
 * PiccoloRequest for a PiccoloResponse, while the reject and event handlers take dedicated request
 * types. Every operation declares IccServerException as its fault contract.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IPiccoloService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PiccoloResponse> GetData(PiccoloRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PiccoloResponse> GetUsedIO(PiccoloRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PiccoloResponse> GetLookupByPIU(PiccoloRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PiccoloResponse> Update(PiccoloRequest request);

        /// <summary>
        /// Returns a plain Task, so the reply carries no data, only completion or the
        /// IccServerException fault.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task HandleReject(PiccoloRejectRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleEvent(PiccoloEventRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<PiccoloResponse> GetSearchStrings(PiccoloRequest request);
    }
}
