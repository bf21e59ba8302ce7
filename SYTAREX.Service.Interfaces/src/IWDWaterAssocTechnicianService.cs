/*
 * Declares a WCF contract of four asynchronous operations, all exchanging
 * WDWaterAssocTechnicianRequest and WDWaterAssocTechnicianResponse. Each can fail with an
 * IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDWaterAssocTechnicianService
    {

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocTechnicianResponse> GetData(WDWaterAssocTechnicianRequest request);

		/// <summary>
		/// Same signature as GetData, so only the operation name separates them.
		/// </summary>
		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocTechnicianResponse> GetWaterAssocTechniciansData(WDWaterAssocTechnicianRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocTechnicianResponse> Update(WDWaterAssocTechnicianRequest request);

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocTechnicianResponse> GetSearchStrings(WDWaterAssocTechnicianRequest request);
    }
}
