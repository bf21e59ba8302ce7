/*
 * Declares a WCF contract of six asynchronous operations, all taking WDWaterAssocRequest and
 * returning WDWaterAssocResponse. The operation called, not the request type, decides what is
 * returned. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDWaterAssocService
    {
		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocResponse> GetData(WDWaterAssocRequest request);

        /// <summary>
        /// These two operations share a signature with GetData.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocResponse> GetWaterAssocUsersData(WDWaterAssocRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocResponse> GetWaterAssocTechniciansData(WDWaterAssocRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocResponse> Update(WDWaterAssocRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocResponse> GetSearchStrings(WDWaterAssocRequest request);

        /// <summary>
        /// The operation name is spelled exactly as shown, and clients must call it by that name.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocResponse> IsManagerOrTechnitian(WDWaterAssocRequest request);
    }
}
