/*
 * Declares a WCF contract whose six operations each map a FertTankRequest to a FertTankResponse
 * and declare IccServerException faults.
 */
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFertTankService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTankResponse> GetData(FertTankRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTankResponse> Update(FertTankRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTankResponse> GetSearchStrings(FertTankRequest request);

        /// <summary>
        /// FillTank and ChangeCurrentVolume share request and response types with the read
        /// operations, so a caller distinguishes them only by the operation it invokes.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTankResponse> FillTank(FertTankRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTankResponse> ChangeCurrentVolume(FertTankRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FertTankResponse> Sample(FertTankRequest request);
    }
}
