/*
 * Asynchronous WCF calls over crop types: one read, one save and three reads of per-crop tables.
 * All five share CropTypeRequest and CropTypeResponse, and each declares IccServerException as its
 * fault.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// WCF service contract for crop types and their Kc, daily depth and user factor tables.
    /// </summary>
    [ServiceContract]
    public interface ICropTypeService
    {
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CropTypeResponse> GetData(CropTypeRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CropTypeResponse> Update(CropTypeRequest request);

        /// <summary>
        /// These three table reads reply with the same CropTypeResponse type as GetData, so each
        /// call returns its table in that shared type.
        /// </summary>
        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CropTypeResponse> GetCropTypeKc(CropTypeRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CropTypeResponse> GetCropTypeDailyDepth(CropTypeRequest request);

        [OperationContract, FaultContract(typeof(IccServerException))]
        Task<CropTypeResponse> GetCropTypeUserFactors(CropTypeRequest request);
    }
}
