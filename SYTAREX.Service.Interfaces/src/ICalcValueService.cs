/*
 * Asynchronous WCF calls over calculated values that read, save and reset totalizers. All three
 * share CalcValueRequest and CalcValueResponse, and each declares IccServerException as its fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for calculated values (digital and analog).
    /// </summary>
    [ServiceContract]
    public interface ICalcValueService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CalcValueResponse> GetData(CalcValueRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CalcValueResponse> Update(CalcValueRequest request);

        /// <summary>
        /// Its only input is a CalcValueRequest, the same type GetData and Update take.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CalcValueResponse> ResetTotalizers(CalcValueRequest request);
    }
}
