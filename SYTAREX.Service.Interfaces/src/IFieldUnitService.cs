/*
 * Declares the largest WCF contract here: twenty-four operations, each declaring an
 * IccServerException fault. Most map a FieldUnitRequest to a FieldUnitResponse.
 * GetAllFieldUnitElements and UpdateFieldUnitAfterUpload use FieldUnitUploadRequest and
 * FieldUnitUploadResponse, and event, command-answer and reject handling use their own request
 * types. UpdateDownloadStatus, UpdateUploadStatus and UpdateStatus take a field unit id plus a
 * bare value instead of a request object.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
namespace SYTAREX.Service.Interfaces
{
    [ServiceContract]
    public interface IFieldUnitService
    {
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> GetData(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> Update(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> FullDownload(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> FullUpload(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> Sample(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> ResumeIrrigation(FieldUnitRequest request);

        /// <summary>
        /// Parameters sent individually are serialized under their names. Renaming fieldUnitId or
        /// downloadState changes the message and breaks clients built against the old names.
        /// FieldUnit.DownloadState must itself be serializable by WCF.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task UpdateDownloadStatus(int fieldUnitId, FieldUnit.DownloadState downloadState);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task UpdateUploadStatus(int fieldUnitId, FieldUnit.UploadState uploadState);

        /// <summary>
        /// The status travels as a uint, ranging from 0 to 4294967295. A negative int cannot be
        /// passed without an explicit conversion.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task UpdateStatus(int fieldUnitId, uint status);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> SendClock(FieldUnitRequest request);

        /// <summary>
        /// Returns no data, yet as a request-reply operation the call completes only after the
        /// service finishes or faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task SetDefaultStatus(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> RunAllMainLines(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> StopAllMainLines(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleEvent(FieldUnitEventRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> UpdateSummaryStatus(FieldUnitRequest request);

        /// <summary>
        /// Returns a single EntityDomainData, unlike the FertPump contract, whose
        /// HandleCommandAnswer returns a list of them.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<EntityDomainData> HandleCommandAnswer(FieldUnitCommandAnswerRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task HandleReject(FieldUnitRejectRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> HoldCommunication(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitUploadResponse> GetAllFieldUnitElements(FieldUnitUploadRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitUploadResponse> UpdateFieldUnitAfterUpload(FieldUnitUploadRequest request);

        /// <summary>
        /// The only operation here that returns a bare List of int instead of a response object.
        /// Callers must accept an empty list as a reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<List<int>> GetIdsByCommProfile(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> WriteDailyFieldUnitsStatus(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> GetAvailableLinks(FieldUnitRequest request);

        [OperationContract]
        [FaultContract(typeof(IccServerException))]
        Task<FieldUnitResponse> GetSearchStrings(FieldUnitRequest request);
    }
}
