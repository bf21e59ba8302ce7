/*
 * Declares a WCF contract of four asynchronous operations, all exchanging WDWaterAssocUserRequest
 * and WDWaterAssocUserResponse. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IWDWaterAssocUserService
    {

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocUserResponse> GetData(WDWaterAssocUserRequest request);

		/// <summary>
		/// Has the same signature as GetData.
		/// </summary>
		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocUserResponse> GetWaterAssocUsersData(WDWaterAssocUserRequest request);
		
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocUserResponse> Update(WDWaterAssocUserRequest request);

		[OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<WDWaterAssocUserResponse> GetSearchStrings(WDWaterAssocUserRequest request);
		
    }
}
