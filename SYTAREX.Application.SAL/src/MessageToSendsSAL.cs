/*
 * Wraps the message-to-send service on the client side. It reads queued messages (all of them, one
 * user's, or only those marked for email or SMS), saves or removes them, and sends single emails
 * or SMS messages. Every method resolves the service, fills a MessageToSendRequest with the fields
 * for its operation and awaits it through the inherited ExecuteAsync. Reads and saves return null
 * when the response or its message list is missing, while removals report success through the
 * inherited ErrorCode. Sending takes two steps: SendMail or SendSMS returns a request id, which is
 * then passed to CheckSendMailResult or CheckSendSMSResult to learn the outcome.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.SMS;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.Application
{
    public class MessageToSendsSAL : CommonSAL<IMessageToSendService>
    {
        #region Get
        /// <summary>
        /// Filters by user id, whereas Get below sends the same request with no fields set.
        /// </summary>
        public async Task<List<MessageToSend>> GetTasksForUser(int userId)
        {
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.UserId = userId;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.GetMessages(request));

            if (response == null || response.Messages == null)
            {
                return null;
            }
            return response.Messages;
        }

        public async Task<List<MessageToSend>> Get()
        {
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.GetMessages(request));

            if (response == null || response.Messages == null)
            {
                return null;
            }
            return response.Messages;
        }
        #endregion

        #region Save 
        public async Task<MessageToSend> Save(MessageToSend message)

        {
            // A null message throws before the service is contacted.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.Messages = new List<MessageToSend>();
            request.Messages.Add(message);

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));

            // The service is expected to echo back the single saved message. Any other count,
            // including zero or several, yields null instead of picking one.
            if (response == null || response.Messages == null || response.Messages.Count != 1)
            {
                return null;
            }
            return response.Messages[0];

        }
        /// <summary>
        /// Saves with fromField false, and SaveFromField is the same call with the flag set.
        /// </summary>
        public async Task<List<MessageToSend>> Save(List<MessageToSend> messages)
        {
            return await Save(messages, false);
        }

        public async Task<List<MessageToSend>> SaveFromField(List<MessageToSend> messages)
        {
            return await Save(messages, true);
        }

        /// <summary>
        /// The caller's list itself is placed in the request, and an empty list is sent as is. Only
        /// a null list throws.
        /// </summary>
        public async Task<List<MessageToSend>> Save(List<MessageToSend> messages, bool fromField)
        {
            if (messages == null)
            {
                throw new ArgumentNullException("messages");
            }

            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.Messages = messages;
            request.FromField = fromField;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.Update(request));

            if (response == null || response.Messages == null)
            {
                return null;
            }
            return response.Messages;
        }

        public async Task<bool> RemoveMessage(int id)
        {
            var service = ServiceHelper.GetService<IMessageToSendService>();
            MessageToSendRequest request = new MessageToSendRequest();
            request.Id = id;
            // Success is read from the inherited ErrorCode after the call, not from the returned
            // response.
            MessageToSendResponse response = await ExecuteAsync(service, s => s.RemoveMessage(id));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }
            return true;
        }

        public async Task<bool> RemoveMessages(List<int> ids)
        {
            var service = ServiceHelper.GetService<IMessageToSendService>();
            MessageToSendRequest request = new MessageToSendRequest();
            // All ids go in one call, and a single true or false covers the whole list.
            MessageToSendResponse response = await ExecuteAsync(service, s => s.RemoveMessages(ids));

            if (ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Get all messages to send by email
        /// </summary>
        /// <returns></returns>
        public async Task<List<MessageToSend>> GetEmailMessages()
        {
            #region Creating request and executing query and processing result
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.SendByMail = true;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.GetMessages(request));
            #endregion

            // This is equivalent to response?.Messages: it yields null for a failed call or a
            // missing list.
            return response == null || response.Messages==null?null:response.Messages;
        }

        /// <summary>
        /// Get all messages to send by SMS
        /// </summary>
        /// <returns></returns>
        public async Task<List<MessageToSend>> GetSMSMessages()
        {
            #region Creating request and executing query and processing result
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            // Selects messages marked for SMS, mirroring GetEmailMessages, which sets SendByMail
            // instead.
            request.SendBySMS = true;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.GetMessages(request));
            #endregion

            return response == null || response.Messages == null ? null : response.Messages;
        }

        #region Send
        public async Task<SendResult> SendMail(string emailAddr, string header, string message)
        {
            // requestId starts as Guid.Empty and stays so when the call fails, so a failed send
            // returns an empty id that refers to no send to check.
            SendResult r = new SendResult(); r.requestId = Guid.Empty;

            #region Creating request and executing query and processing result
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.SendByMail = true;
            request.Message = message;
            request.MessageHeader = header;
            request.Address = emailAddr;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.SendMessage(request));

            // A null response is reported as UnexpectedError. Otherwise both the id and the code
            // come from the service, and smsErrorCode keeps its default.
            if (response == null) {

                r.emailErrorCode = EmailErrorCode.UnexpectedError;
            
            }
            else
            {
                r.requestId = response.RequestId;
                r.emailErrorCode = response.EmailErrorCode;
            }

            #endregion

            return r;
        }

        public async Task<SendResult> CheckSendMailResult(Guid requestId)
        {
            SendResult r = new SendResult();
            // errorMessage starts empty, so a failed check yields an empty string rather than
            // null, and requestId keeps its default, Guid.Empty.
            r.errorMessage = string.Empty;

            #region Creating request and executing query and processing result
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.SendByMail = true;
            // The id returned by SendMail identifies which send the service should report on.
            request.RequestId = requestId;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.CheckSendMessage(request));

            #endregion
            if (response == null)
            {

                r.emailErrorCode = EmailErrorCode.UnexpectedError;

            }
            else
            {
                r.errorMessage = response.ErrorMessage;
                r.emailErrorCode = response.EmailErrorCode;
            }

    
            return r;
        }

        public async Task<SendResult> SendSMS(string phoneNumber, string message)
        {
            // Mirrors SendMail, but without a header and with the phone number as the address.
            SendResult r = new SendResult(); r.requestId = Guid.Empty;

            #region Creating request and executing query and processing result
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            request.SendBySMS = true;
            request.Message = message;
            request.Address = phoneNumber;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.SendMessage(request));

            // A null response maps to SMSErrorCode.serverError, and emailErrorCode keeps its
            // default.
            if (response == null)
            {
                r.smsErrorCode = SMSErrorCode.serverError;
            }
            else
            {
              
                r.requestId = response.RequestId;
                r.smsErrorCode = response.SMSErrorCode;
            }
            #endregion

            return r;
        }

        public async Task<SendResult> CheckSendSMSResult(Guid requestId)
        {
            SendResult r = new SendResult();
            r.errorMessage = string.Empty;

            #region Creating request and executing query and processing result
            var service = ServiceHelper.GetService<IMessageToSendService>();

            MessageToSendRequest request = new MessageToSendRequest();
            // Both channel flags are set explicitly, marking this as an SMS check rather than an
            // email one.
            request.SendByMail = false;
            request.SendBySMS = true;
            request.RequestId = requestId;

            MessageToSendResponse response = null;
            response = await ExecuteAsync(service, s => s.CheckSendMessage(request));

            #endregion
            // Like the email check, a failed call leaves errorMessage empty and requestId at
            // Guid.Empty.
            if (response == null)
            {
                r.smsErrorCode = SMSErrorCode.serverError;
            }
            else
            {
                r.errorMessage = response.ErrorMessage;
                r.smsErrorCode = response.SMSErrorCode;
            }


            return r;
        }

        #endregion
        /// <summary>
        /// Holds the result of one send or check. It carries both an email and an SMS code, but
        /// each method sets only the code for its own channel, so the other keeps its default
        /// value.
        /// </summary>
        public class SendResult
        {
            /// <summary>
            /// In case if error was equal Ok, this value will be set
            /// with uid of email task on server. Need to get result for this
            /// email task.
            /// </summary>
            public Guid requestId { get; set; }
            public EmailErrorCode emailErrorCode { get; set; }
            public SMSErrorCode smsErrorCode { get; set; }
            /// <summary>
            /// filled by server when error occurred after request result
            /// </summary>
            public string errorMessage { get; set; }
        }
    }
}
