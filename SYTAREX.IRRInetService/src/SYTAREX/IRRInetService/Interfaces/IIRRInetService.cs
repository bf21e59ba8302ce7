/*
 * Declares the service contract for the IRRInet service: starting and shutting down, online
 * status, field unit download, upload and sampling, communication queue management, internal
 * number mapping, and a long set of notifications that some configuration has changed. Most
 * operations take one of a few shared request contracts and return a shared response contract, so
 * each operation reads only the fields it needs. Some members return a Task and others return
 * plain values or nothing. Shutdown sits beside IsShutdownCompleted, and the response type carries
 * a Shutdowned flag for reporting that state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Domain;

namespace SYTAREX.IRRInetService.Interfaces
{
    /// <summary>
    /// Marks the interface as a WCF service contract. Only members carrying OperationContract are
    /// exposed, so a new member without that attribute cannot be called remotely.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute]
    public interface IIRRInetService
    {

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse Start(IRRInetServiceRequest request);

        /// <summary>
        /// Task-based operation. The service can complete it asynchronously, while the client still
        /// receives one IRRInetServiceResponse.
        /// </summary>
        [System.ServiceModel.OperationContract]
        System.Threading.Tasks.Task<IRRInetServiceResponse> Shutdown(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse IsShutdownCompleted(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse GetOnlineStatus(IRRInetServiceRequest request);

        /// <summary>
        /// Takes no request and returns a bare Task, so the caller learns only that it finished or
        /// failed.
        /// </summary>
        [System.ServiceModel.OperationContract]
        System.Threading.Tasks.Task UpdateIFI();

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse UpdateFieldUnit(IRRInetServiceFieldUnitRequest request);

        /// <summary>
        /// AddToCommQueue, RemoveFromCommQueue and HasCommQueueItem share the comm queue request
        /// and response. The only result field is HasQueueItem.
        /// </summary>
        [System.ServiceModel.OperationContract]
        IRRInetServiceCommQueueResponse AddToCommQueue(IRRInetServiceCommQueueRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceCommQueueResponse RemoveFromCommQueue(IRRInetServiceCommQueueRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse DownloadFieldUnit(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse UploadFieldUnit(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse Sample(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse ResumeIrrigation(IRRInetServiceFieldUnitRequest request);

        /// <summary>
        /// The four internal number operations share IRRInetServiceFieldUnitRequest. Its Values
        /// list and the nested InternalNumbersMapping dictionary carry InternalNumberMapping
        /// entries, and Value and Module carry single numbers.
        /// </summary>
        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse GetInternalNumbers(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse DeleteInternalNumbers(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse AddInternalNumbers(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceFieldUnitResponse GetInternalNumber(IRRInetServiceFieldUnitRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceCommQueueResponse HasCommQueueItem(IRRInetServiceCommQueueRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse ProjectChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse ConditionProgramsChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse AddMessagesToSend(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse MessagesToSendChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse UsersChanged(IRRInetServiceRequest request);

        /// <summary>
        /// Returns a plain int rather than a response contract. The user table variant below
        /// returns the same type as a Task.
        /// </summary>
        [System.ServiceModel.OperationContract]
        int GetTotalIOElementCount(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        System.Threading.Tasks.Task<int> GetTotalUserTableIOElementCount(IRRInetServiceRequest request);

        /// <summary>
        /// A void operation that is not marked one-way, so under WCF defaults the caller still
        /// waits for the reply message.
        /// </summary>
        [System.ServiceModel.OperationContract]
        void UpdateFieldUnitSummaryData(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse NetProtectProgramChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse ScheduledTaskChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse ScheduledTaskRunNow(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse CalcValueChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse FlowSourceChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse OperationalDomainChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse WeatherStationChanged(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse SendMessage(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse CheckSendMessage(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse SampleNetProtectProgram(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse GetPrinters(IRRInetServiceRequest request);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse ReportDefinitionChanged(IRRInetServiceRequest request);

        /// <summary>
        /// Takes no parameters and returns an SmsStatus directly instead of an
        /// IRRInetServiceResponse.
        /// </summary>
        [System.ServiceModel.OperationContract]
        SYTAREX.Common.SmsStatus GetSmsModemStatus();

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse SubSystemSummaryChanged(IRRInetServiceRequest request);

        /// <summary>
        /// Takes a DateTime instead of a request contract, so no field unit or id is passed with
        /// it.
        /// </summary>
        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse SubSystemSummaryCloseAccDay(DateTime updateDate);

        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse WaterDistributionChanged(IRRInetServiceRequest request);

        /// <summary>
        /// Passes a list of HistoryValveAccumulation domain objects directly as the message body.
        /// </summary>
        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse WaterDistributionUpdateAccumulations(List<HistoryValveAccumulation> logValveAcc);

        /// <summary>
        /// Takes two WDRequest lists as separate parameters. Both are serialized in full on every
        /// call.
        /// </summary>
        [System.ServiceModel.OperationContract]
        IRRInetServiceResponse WaterDistributionUpdateRequests(List<WDRequest> oldRequests, List<WDRequest> updatedRequests);

    }

}
