/*
 * Handles the current user's messages over api/messages. Get returns messages sent to the user in
 * the last seven days. Update (POST) either saves new free-text messages or acknowledges existing
 * ones. Both run the license, login and GetIO permission checks in that order before preparing
 * cache data and calling the message service. Update reports its outcome as an integer inside a
 * 200 response rather than as an HTTP error status.
 */
using SYTAREX.Application;
using SYTAREX.Application.Factories;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using ElreLio.AppLogic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using WD.Model;

namespace ElreLio
{
    [Authorize]
    [RoutePrefix("api/messages")]
    public partial class WDMessagesController : BaseApiController
    {
        private IHttpActionResult returnBadParametersResult(string errorMessage)
        {
            return BadRequest(errorMessage);
        }

        /// <summary>
        /// Gets new messages sent to the current user
        /// </summary>
        /// <param name="requestUTC"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get([FromUri]  string requestUTC = "0")
        {
            var strResult = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(strResult))
            {
                return Content(System.Net.HttpStatusCode.Forbidden, strResult);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            await ElreLioUtils.PrepareCacheData();

            // get new messages
            var messagesSAL = new WDMessageSAL();

            // The window is the seven days up to now in UTC; a null result means the service
            // failed, and its last exception message is returned as a 500.
            var messages = await messagesSAL.GetNewMessage(CurrentUser.User.Id, DateTime.UtcNow.AddDays(-7), DateTime.UtcNow, true);
            if (messages == null)
            {
                return InternalServerError(new ApplicationException(messagesSAL.LastExceptionMessage));
            }

            // Message texts are filled in before the projection below, so the built infos carry
            // them.
            WDMessageBL.FillMessageTexts(messages);

            // fill the return info

            var messageInfos = messages.Select(msg => WDBuildInfo.GetMessageInfo(msg, true, this)).ToList();

            return Ok(new MessageInfoList { Messages = messageInfos });
        }

        /// <summary>
        /// Body of an Update request: a JSON string that is deserialized into a MessageInfoList.
        /// </summary>
        public class postdata
        {
            public string messageInfoStr { get; set; }
        }

        [HttpPost]
        [Route("")]
        public virtual async Task<IHttpActionResult> Update([FromBody] postdata data, [FromUri]  string messageUTC = "0")
        {
            // The body is parsed before the checks below; a missing body or an empty string leaves
            // messageInfo null.
            string messageInfoStr = data?.messageInfoStr;
            MessageInfoList messageInfo = null;

            if (!string.IsNullOrEmpty(messageInfoStr))
            {
                var jObject = JObject.Parse(messageInfoStr);
                messageInfo = jObject.ToObject<MessageInfoList>();
            }

            var strResult = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(strResult))
            {
                return Content(System.Net.HttpStatusCode.Forbidden, strResult);
            }

            if (!await LoginUser())
            {
                return Unauthorized();
            }

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
            {
                return Unauthorized();
            }

            await ElreLioUtils.PrepareCacheData();

            // With no message list, the response is a 200 carrying -3 rather than an error status.
            if (messageInfo == null)
            {
                return Ok(-3);
            }

            var service = new WDMessageSAL();

            var utc = Helper.IsTrue(messageUTC);

            var messagesToSave = new List<WDMessage>();

            foreach (var msgInfo in messageInfo.Messages)
            {
                // Id 0 marks a new message to create; any other id is acknowledged as an existing
                // message.
                if (msgInfo.Id == 0)
                {
                    // new message
                    var message = WDBuildInfo.GetMessage(msgInfo, utc, this, new WDMessageFactory().CreateWDMessage());
                    // The sender is always the current user, and the start time is set to now in
                    // UTC.
                    message.SourceId = CurrentUser.User.Id;
                    message.Data = msgInfo.Message;
                    message.Element = msgInfo.ElementId;
                    message.ElementType = msgInfo.ElementType;
                    message.MessageType = (int)WDMessage.MessageTypes.FreeText;
                    message.StartTime = DateTime.UtcNow;

                    // Flags the entity as added for the save that follows.
                    message.TrackingState = TrackableEntities.TrackingState.Added;
                    await service.Save(message);
                }
                else
                {
                    await service.AckMessage(msgInfo.Id);

                }

                // The shared service keeps the ErrorCode of its last call. The first failure stops
                // the loop and is returned as an int, and saves and acknowledgements made before
                // it stay in place.
                if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return Ok((int)service.ErrorCode);
                }
            }

            // Once every message has succeeded, this is the NoError code as an int.
            return Ok((int)service.ErrorCode);
        }
    }
}
