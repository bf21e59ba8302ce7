/*
 * Wraps calls to the IRRInet service behind plain methods. Each method fetches the service from
 * ServiceHelper, fills a request object and runs it through the inherited Execute, then turns the
 * outcome into a bool, a value, a list or nothing. Success is judged by the inherited ErrorCode
 * read right after Execute and, for calls that expect a response, by that response being non-null.
 * Field-unit, queue and internal-number methods use field-unit or queue requests, and the change
 * notifications send an empty general request and ignore the outcome. The messaging methods send
 * first and later check the send using the request id returned by the send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.IRRInetService.Interfaces;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.SMS;
using IRRinetServer.Interfaces;

namespace SYTAREX.Application
{
    /// <summary>
    /// Every method gets a fresh service reference and builds its own request, so state that lasts
    /// between calls lives in the base class, such as ErrorCode. Each method reads ErrorCode
    /// straight after its own Execute.
    /// </summary>
    public class IRRInetServiceSAL : CommonSAL<IIRRInetService>
    {
        /// <summary>
        /// The resume flag travels in Value, so true sends 1 and false sends 0. The result is true
        /// only when ErrorCode is NoError after Execute.
        /// </summary>
        public bool DownloadFieldUnit(int fieldUnitId, bool resumeIrrigation)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;
            request.Value = resumeIrrigation ? 1 : 0;

            Execute(service, s => s.DownloadFieldUnit(request));

            // ErrorCode is checked instead of a response because the download call's return value
            // is not kept.
            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true; 
        }

        /// <summary>
        /// The upload request carries only the unit id, and success is read from ErrorCode alone.
        /// </summary>
        public bool UploadFieldUnit(int fieldUnitId)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;

            Execute(service, s => s.UploadFieldUnit(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Sends the whole FieldUnit object rather than an id and leaves Value at its default.
        /// </summary>
        public bool UpdateFieldUnit(FieldUnit fieldUnit)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnit = fieldUnit;

            Execute(service, s => s.UpdateFieldUnit(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Deletion goes through the service's UpdateFieldUnit call, not a separate delete.
        /// </summary>
        public bool DeleteFieldUnit(FieldUnit fieldUnit)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnit = fieldUnit;
            // This Value of -1 is the only difference from the request built by
            // UpdateFieldUnit(FieldUnit). Without it the two methods would send identical
            // requests.
            request.Value = -1;

            Execute(service, s => s.UpdateFieldUnit(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Overload that takes only an id. The request carries FieldUnitId and no FieldUnit, so the
        /// service gets a reference to the unit rather than its data.
        /// </summary>
        public bool UpdateFieldUnit(int id)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId =id; 
            Execute(service, s => s.UpdateFieldUnit(request)); 

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the field list for one module of a unit. It returns null when ErrorCode is not
        /// NoError or no response came back, so callers must handle null apart from an empty list.
        /// </summary>
        public List<IntValidationList> GetInternalNumbers(int fieldUnitId, int module)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;
            request.Module = module;

            IRRInetServiceFieldUnitResponse result = null;
            result = Execute(service, s => s.GetInternalNumbers(request));

            // Both checks are needed: a response can be missing even when ErrorCode reads NoError,
            // and the reverse can also happen.
            if (ErrorCode != SytarexServerErrorCodes.NoError || result == null)
                return null;

            return result.FieldList;
        }

        /// <summary>
        /// Sent a request to irrinetserver for resume irrigation
        /// </summary>
        public bool ResumeIrrigation(int fieldUnitId)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;

            // Unlike DownloadFieldUnit with resumeIrrigation set, this sends only the id and reads
            // success from ErrorCode.
            Execute(service, s => s.ResumeIrrigation(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Sent a request to irrinetserver for sample
        /// </summary>
        public bool Sample(int fieldUnitId)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;
            // Sends only the unit id, and the bool result comes from ErrorCode alone.
            Execute(service, s => s.Sample(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Adds a batch of queue entries in one request. The list is passed as it is, so an empty
        /// or null list still reaches the service.
        /// </summary>
        public bool AddToCommQueue(List<IRRInetCommQueue> queue)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceCommQueueRequest request = new IRRInetServiceCommQueueRequest();
            request.Queue = queue;
            Execute(service, s => s.AddToCommQueue(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Forwards the caller's own request object unchanged to the service, and the result is
        /// judged only by ErrorCode.
        /// </summary>
        public bool AddToCommQueue(IRRInetServiceCommQueueRequest irrinetServiceCommQueueRequest)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceCommQueueRequest request = new IRRInetServiceCommQueueRequest();
            request.FieldUnitId = irrinetServiceCommQueueRequest.FieldUnitId;

            Execute(service, s => s.AddToCommQueue(irrinetServiceCommQueueRequest));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Removes entries of one queue type for a unit without naming an element. ElementId stays
        /// at its default, while the three-argument overload below sets it.
        /// </summary>
        public bool RemoveFromCommQueue(int fieldUnitId, CommQueueType type)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceCommQueueRequest request = new IRRInetServiceCommQueueRequest();
            request.FieldUnitId = fieldUnitId;
            request.QueueType = type;
            Execute(service, s => s.RemoveFromCommQueue(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Builds the same request as the two-argument overload plus ElementId, so the removal is
        /// aimed at one element.
        /// </summary>
        public bool RemoveFromCommQueue(int fieldUnitId, CommQueueType type, int elementId)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceCommQueueRequest request = new IRRInetServiceCommQueueRequest();
            request.FieldUnitId = fieldUnitId;
            request.QueueType = type;
            request.ElementId = elementId;
            Execute(service, s => s.RemoveFromCommQueue(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the service's HasQueueItem flag. An error or a missing response also yields
        /// false, so false covers both "no item" and a failed call.
        /// </summary>
        public bool HasCommQueueItem(int fieldUnitId, CommQueueType type, int elementId)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceCommQueueRequest request = new IRRInetServiceCommQueueRequest();
            request.FieldUnitId = fieldUnitId;
            request.QueueType = type;
            request.ElementId = elementId;

            IRRInetServiceCommQueueResponse result = null;
            result = Execute(service, s => s.HasCommQueueItem(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError || result == null)
                return false;

            return result.HasQueueItem;
 
        }

        /// <summary>
        /// Deletes a list of mappings for one unit and module. The dictionary overload below
        /// carries mappings in a nested dictionary instead.
        /// </summary>
        public bool DeleteInternalNumbers(int fieldUnitId, int module, List<global::IRRinetServer.Interfaces.IRRInetService.InternalNumberMapping> internalNumbers)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;
            request.Values = internalNumbers;
            request.Module = module;

            Execute(service, s => s.DeleteInternalNumbers(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Batch form: only InternalNumbersMapping is set and FieldUnitId and Module keep their
        /// defaults, so the nested dictionary is the whole payload.
        /// </summary>
        public bool DeleteInternalNumbers(Dictionary<int, Dictionary<int,  List<global::IRRinetServer.Interfaces.IRRInetService.InternalNumberMapping>>> internalNumbers)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.InternalNumbersMapping = internalNumbers;

            Execute(service, s => s.DeleteInternalNumbers(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Mirrors the single-unit DeleteInternalNumbers: the same three request fields are filled,
        /// but AddInternalNumbers is called.
        /// </summary>
        public bool AddInternalNumbers(int fieldUnitId, int module, List<global::IRRinetServer.Interfaces.IRRInetService.InternalNumberMapping> internalNumbers)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();


            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;
            request.Values = internalNumbers;
            request.Module = module;

            Execute(service, s => s.AddInternalNumbers(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
                return false;

            return true;
        }

        /// <summary>
        /// Looks up one internal number. The entity type is cast to int and sent as Module, and the
        /// entity id is sent as Value. For example, an enum member with value 3 and entity 42 give
        /// Module 3 and Value 42. Int32.MinValue is the failure result, returned on an error or a
        /// missing response, so callers must test for it before using the number.
        /// </summary>
        public int GetInternalNumber(int fieldUnitId, IccEntityType iccEntityType, int entityId)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();


            IRRInetServiceFieldUnitRequest request = new IRRInetServiceFieldUnitRequest();
            request.FieldUnitId = fieldUnitId;
            request.Module = (int) iccEntityType;
            request.Value = entityId;

            IRRInetServiceFieldUnitResponse result = null;
            result = Execute(service, s => s.GetInternalNumber(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError || result == null)
                return Int32.MinValue;

            return result.Value;
        }

      

        /// <summary>
        /// detailData is set to null first so the out parameter is assigned on every path. It is
        /// filled from DetailedData only on success, together with the returned channel list, and
        /// both stay null on failure.
        /// </summary>
        public List<CommChannelStatus> GetOnlineStatus(bool includeDetailsData, out string detailData)
        {
            detailData = null;
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();
            IRRInetServiceResponse result = null;
            // IncludeDetailData asks the service for the extra detail text that comes back in
            // DetailedData.
            request.IncludeDetailData = includeDetailsData;
            result = Execute(service, s => s.GetOnlineStatus(request));

            if (ErrorCode != SytarexServerErrorCodes.NoError || result == null)
                return null;

            detailData = result.DetailedData;
            return result.ChannelsStatus;
        }

        /// <summary>
        /// Notification calls like this one send an empty request and look at neither the result
        /// nor ErrorCode, so the caller gets no sign of failure.
        /// </summary>
        public void ConditionProgramChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.ConditionProgramsChanged(request));
        }

        public void NetProtectProgramChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.NetProtectProgramChanged(request));
        }

        /// <summary>
        /// Success here is judged by Execute returning a non-null response, not by ErrorCode,
        /// unlike the field-unit methods.
        /// </summary>
        public bool SampleNetProtectProgram(int id)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();


            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.Id = id; 
            return Execute(service, s => s.SampleNetProtectProgram(request)) != null;
 
        }

        /// <summary>
        /// Same pattern as SampleNetProtectProgram: the id goes in the request's Id field, and true
        /// means only that a response object came back.
        /// </summary>
        public bool ScheduledTaskRunNow(int id)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();


            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.Id = id; 
            return Execute(service, s => s.ScheduledTaskRunNow(request)) != null;
        }

        public void CalcValueChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.CalcValueChanged(request));
        }

        /// <summary>
        /// updateAll rides in IncludeDetailData, the same field GetOnlineStatus uses for its detail
        /// flag. The ids to update go in Ids.
        /// </summary>
        public void FlowSourceChanged(bool updateAll, List<int> idsToUpdate)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.IncludeDetailData = updateAll;
            request.Ids = idsToUpdate;
            Execute(service, s => s.FlowSourceChanged(request));
        }

        public void OperationalDomainChanged()
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.OperationalDomainChanged(request));
        }

         public void WeatherStationChanged()
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.WeatherStationChanged(request));
        }

        public void ProjectChanged()
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.ProjectChanged(request));
        }

        /// <summary>
        /// Hands the list straight to the service and returns nothing, so callers get no
        /// per-message id, unlike SendEmailMessage and SendSMSMessage.
        /// </summary>
        public void AddMessagesToSend(List<MessageToSend> messagesToSend)
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.MessagesToSend = messagesToSend; 

           Execute(service, s => s.AddMessagesToSend(request));
        }

        public void MessagesToSendChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();            
            Execute(service, s => s.MessagesToSendChanged(request));
        }

         public void UsersChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            Execute(service, s => s.UsersChanged(request));
        }

        /// <summary>
        /// The count is returned as Execute yields it, with no ErrorCode check.
        /// </summary>
        public int GetTotalIOElementCount()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            return Execute(service, s => s.GetTotalIOElementCount(request));
         }

        /// <summary>
        /// Async counterpart that awaits ExecuteAsync and returns its count, also with no ErrorCode
        /// check.
        /// </summary>
        public async Task<int> GetTotalUserTableIOElementCount()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            return await ExecuteAsync(service, s => s.GetTotalUserTableIOElementCount(request));
        }

        /// <summary>
        /// The ids of the field units whose summary data should be refreshed go in the request's
        /// Ids field.
        /// </summary>
        public void UpdateFieldUnitSummaryData(List<int> listFieldUnitsToUpdateSummaryData)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.Ids = listFieldUnitsToUpdateSummaryData; 

            Execute(service, s => s.UpdateFieldUnitSummaryData(request));
        }

        /// <summary>
        /// Wraps one email in a one-element MessagesToSend list with SendByMail set. requestId
        /// starts as Guid.Empty so it is assigned even when no response arrives, and in that case
        /// UnexpectedError is returned.
        /// </summary>
        public EmailErrorCode SendEmailMessage(string mailAddr, string header, string message, out  Guid requestId)
        {
            requestId = Guid.Empty; 
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();
            MessageToSend messageToSend = new MessageToSend() {Header = header, Message = message, SendByMail = true};
            messageToSend.EmailAddress = mailAddr; 
            request.MessagesToSend = new List<MessageToSend>() {messageToSend};
            IRRInetServiceResponse response = Execute(service, s => s.SendMessage(request));

            if (response == null)
                return EmailErrorCode.UnexpectedError;

            // The first ResultsIds entry identifies this send. Pass it to CheckSendEmailMessage to
            // poll the outcome.
            requestId = response.ResultsIds[0];
            return response.SendEmailMessageErrorCode;
        }

        /// <summary>
        /// Polls a send started by SendEmailMessage, using its id. errorMessage starts empty and is
        /// taken from the first returned message only when Messages holds at least one entry.
        /// </summary>
        public EmailErrorCode CheckSendEmailMessage(Guid requestId, out  string errorMessage)
        {
              errorMessage = string.Empty; 
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.RequestId = requestId;
            IRRInetServiceResponse response = Execute(service, s => s.CheckSendMessage(request));

            if (response == null)
                return EmailErrorCode.UnexpectedError;

            if (response.Messages != null && response.Messages.Count > 0)
            {
                MessageToSend mailMessageToSend = response.Messages[0];
                errorMessage = mailMessageToSend.ErrorMessage; 
            }
            return response.SendEmailMessageErrorCode;
        }

        /// <summary>
        /// SMS counterpart of CheckSendEmailMessage that returns SendSmsMessageErrorCode. With no
        /// response it returns InvalidPhonNumber, the same value SendSMSMessage uses in that case.
        /// </summary>
        public SMSErrorCode CheckSendSMSMessage(Guid requestId, out  string errorMessage)
        {
              errorMessage = string.Empty; 
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            request.RequestId = requestId;
            IRRInetServiceResponse response = Execute(service, s => s.CheckSendMessage(request));

            if (response == null)
                return SMSErrorCode.InvalidPhonNumber;

            if (response.Messages != null && response.Messages.Count > 0)
            {
                MessageToSend mailMessageToSend = response.Messages[0];
                errorMessage = mailMessageToSend.ErrorMessage; 
            }
            return response.SendSmsMessageErrorCode;
        }


        /// <summary>
        /// Builds one SMS with SendBySMS set instead of SendByMail. The phone number travels in the
        /// EmailAddress field of MessageToSend.
        /// </summary>
        public SMSErrorCode SendSMSMessage(string phoneNumber, string message, out  Guid requestId)
        {
            requestId = Guid.Empty; 
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();
            MessageToSend messageToSend = new MessageToSend() {Message = message, SendBySMS = true};
            messageToSend.EmailAddress = phoneNumber; 
            request.MessagesToSend = new List<MessageToSend>() {messageToSend};
            IRRInetServiceResponse response = Execute(service, s => s.SendMessage(request));

            if (response == null)
              return SMSErrorCode.InvalidPhonNumber;

            // As with email, the first ResultsIds entry is the id to pass to CheckSendSMSMessage.
            requestId = response.ResultsIds[0];
            return response.SendSmsMessageErrorCode;
           
        }

        /// <summary>
        /// The service returns the printer names as one string joined by ";-;". Null, missing or
        /// empty detail data all give null rather than an empty list.
        /// </summary>
        public List<string> GetPrinters()
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();            
            IRRInetServiceResponse response = Execute(service, s => s.GetPrinters(request));

            if (response == null || response.DetailedData == null || response.DetailedData.Length == 0)
                return null;

           // RemoveEmptyEntries drops a trailing or doubled separator, so "A;-;B;-;" becomes the
           // list A, B.
           return response.DetailedData.Split(new string[]{";-;"}, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public void ReportDefinitionChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.ReportDefinitionChanged(request));
        }

        /// <summary>
        /// Unlike the other calls, this passes no request object and returns Execute's result
        /// directly.
        /// </summary>
        public SmsStatus GetSmsModemStatus()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
           return Execute(service, s => s.GetSmsModemStatus());
        }

        /// <summary>
        /// Summary changed by user, need to update all subsystems with the new summary
        /// </summary>
        public void SubSystemSummaryChanged()
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();
            Execute(service, s => s.SubSystemSummaryChanged(request));
        }

        /// <summary>
        /// Close account day on Sub System summary
        /// </summary>
        public void SubSystemSummaryCloseAccDay(DateTime updateDate)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            // The date is passed straight to the service method with no request wrapper.
            Execute(service, s => s.SubSystemSummaryCloseAccDay(updateDate));
        }

        public void WaterDistributionChanged()
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.WaterDistributionChanged(request));
        }

        public void ScheduleTasksChanged()
        {
           IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            Execute(service, s => s.ScheduledTaskChanged(request));
        }

        public void UpdateWaterDistributionAccumulation(List<HistoryValveAccumulation> logValveAcc)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();

            IRRInetServiceRequest request = new IRRInetServiceRequest();

            // The accumulation list is passed directly as the service method's argument.
            Execute(service, s => s.WaterDistributionUpdateAccumulations(logValveAcc));
        }

        /// <summary>
        /// Inform send server there is WD request updates
        /// </summary>
        /// <param name="oldRequests"></param>
        /// <param name="updatedRequests"></param>
        public void UpdateWaterDistributionRequests(List<WDRequest> oldRequests, List<WDRequest> updatedRequests)
        {
            IIRRInetService service = ServiceHelper.GetService<IIRRInetService>();
            IRRInetServiceRequest request = new IRRInetServiceRequest();

            // Both lists are passed directly to the service, old requests first and updated
            // requests second.
            Execute(service, s => s.WaterDistributionUpdateRequests(oldRequests, updatedRequests));
        }
    }
}
