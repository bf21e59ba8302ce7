/*
 * Declares an asynchronous WCF contract for sample programs whose three operations, including a
 * sample-profiles lookup, exchange a SampleProgramRequest for a SampleProgramResponse and may
 * fault with IccServerException.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface ISampleProgramService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SampleProgramResponse> GetData(SampleProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SampleProgramResponse> Update(SampleProgramRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<SampleProgramResponse> GetSampleProfilesLookupData(SampleProgramRequest request);
    }
}
