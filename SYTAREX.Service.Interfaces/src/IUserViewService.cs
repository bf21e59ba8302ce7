/*
 * Declares a WCF contract of eight asynchronous operations that return UserViewResponse. Seven of
 * them take UserViewRequest; GetViewImage alone takes a plain int. Each operation can fail with an
 * IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IUserViewService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> GetData(UserViewRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> Update(UserViewRequest request);
        
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> GetViewData(UserViewRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> GetMapElements(UserViewRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> SaveAssignments(UserViewRequest request) ;

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> GetCustomIconPacks(UserViewRequest request);
        
        /// <summary>
        /// The only operation in these contracts whose parameter is a primitive, an int view id,
        /// instead of a request object, so adding inputs here changes the operation signature.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> GetViewImage(int viewId);
        
        /// <summary>
        /// Takes the same request type as the other operations and returns UserViewResponse like
        /// them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserViewResponse> StartUserViewImageGenerator(UserViewRequest request);
    }
}
