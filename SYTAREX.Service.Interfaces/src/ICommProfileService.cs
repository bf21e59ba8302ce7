/*
 * Asynchronous WCF calls over communication profiles. All three share CommProfileRequest and
 * CommProfileResponse, and each declares IccServerException as its fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for communication profiles.
    /// </summary>
    [ServiceContract]
    public interface ICommProfileService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CommProfileResponse> GetData(CommProfileRequest request);

        /// <summary>
        /// Returns the same CommProfileResponse type as GetData, so the caller picks the field unit
        /// lookup by which call it makes, not by the reply type.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CommProfileResponse> GetFieldUnitsLookupData(CommProfileRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CommProfileResponse> Update(CommProfileRequest request);
    }
}
