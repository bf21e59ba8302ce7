/*
 * Declares a WCF contract of three asynchronous operations, all taking UserBalanceFactorRequest
 * and returning UserBalanceFactorResponse. Each can fail with an IccServerException fault.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IUserBalanceFactorService
    {

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserBalanceFactorResponse> GetData(UserBalanceFactorRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserBalanceFactorResponse> Update(UserBalanceFactorRequest request);

        /// <summary>
        /// Has the same request and response types as GetData, so only the operation name separates
        /// them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<UserBalanceFactorResponse> GetDailyFactors(UserBalanceFactorRequest request);
    }
}
