/*
 * Declares an asynchronous WCF contract with GetData and Update, each exchanging a
 * RefreshTokenRequest for a RefreshTokenResponse and able to fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IRefreshTokenService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<RefreshTokenResponse> GetData(RefreshTokenRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<RefreshTokenResponse> Update(RefreshTokenRequest request);
    }
}
