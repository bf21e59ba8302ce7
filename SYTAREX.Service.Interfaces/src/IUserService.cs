/*
 * Declares a WCF contract of thirteen asynchronous operations, all taking UserRequest and
 * returning UserResponse. Because one request type serves every operation, a change to UserRequest
 * or UserResponse reaches all of them, and the operation called decides which fields matter. Each
 * operation can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IUserService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> GetData(UserRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> Update(UserRequest request);
        
        /// <summary>
        /// ChangePassword, ResetPassword and CreateDefaultPassword have identical signatures, so a
        /// client picks among them only by the operation it calls.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> ChangePassword(UserRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> ResetPassword(UserRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> CheckUserAccess(UserRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> CreateDefaultPassword(UserRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> GetByCellPhone(UserRequest request);

        /// <summary>
        /// Login, CheckTwoFactorCodeData and SendOTP all exchange the same UserRequest and
        /// UserResponse as the rest of the contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> Login(UserRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> CheckTwoFactorCodeData(UserRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> SendOTP(UserRequest request);
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> GetPersonalKey(UserRequest request);
        
        /// <summary>
        /// Paired with GetTabsLayout; both use the shared request and response types.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> SaveTabsLayout(UserRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserResponse> GetTabsLayout(UserRequest request);
    }
}
