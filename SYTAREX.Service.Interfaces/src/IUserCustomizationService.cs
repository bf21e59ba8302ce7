/*
 * Declares a WCF contract of three asynchronous operations that share UserCustomizationRequest and
 * UserCustomizationResponse. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IUserCustomizationService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
         Task<UserCustomizationResponse> GetData(UserCustomizationRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
         Task<UserCustomizationResponse> Update(UserCustomizationRequest request);
        
        /// <summary>
        /// Unlike the other two, its name carries an Async suffix, but it has the same signature
        /// shape.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserCustomizationResponse> GetUserCustomizationAsync(UserCustomizationRequest request);

    }
}
