/*
 * Declares a WCF contract of three operations, each mapping a FUParametersProfileRequest to a
 * FUParametersProfileResponse with IccServerException faults.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFUParametersProfileService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FUParametersProfileResponse> GetData(FUParametersProfileRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FUParametersProfileResponse> Update(FUParametersProfileRequest request);

        /// <summary>
        /// GetFieldUnitsLookupData shares the profile response type with GetData and Update, so
        /// whatever it returns travels inside a FUParametersProfileResponse.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FUParametersProfileResponse> GetFieldUnitsLookupData(FUParametersProfileRequest request);
    }
}
