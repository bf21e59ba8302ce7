/*
 * Declares an asynchronous WCF contract for sample profiles whose three operations, including a
 * field-units lookup, exchange a SampleProfileRequest for a SampleProfileResponse and may fault
 * with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISampleProfileService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SampleProfileResponse> GetData(SampleProfileRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SampleProfileResponse> Update(SampleProfileRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SampleProfileResponse> GetFieldUnitsLookupData(SampleProfileRequest request);
    }
}
