/*
 * Serves the api/requests endpoints. The GET runs license, login and permission checks and
 * prepares the cache, then returns day limitations, quota consumption or a dictionary of requests,
 * depending on the query keys. The POST parses a JSON string of request changes, turns each change
 * into an added, modified or deleted tracked WDRequest and saves them all as one batch. Every data
 * call uses a fresh WDRequestSAL, and its ErrorCode and Problems are read after each await to
 * choose the response. GET failures use HTTP status codes, while the POST reports validation and
 * save outcomes through RequestResult.Status inside an HTTP 200 response.
 */
using SYTAREX.Application;
using SYTAREX.Application.Factories;
using SYTAREX.Domain;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using TrackableEntities;
using TrackableEntities.Client;
using WD.Model;
using HttpGetAttribute = System.Web.Http.HttpGetAttribute;
using HttpPostAttribute = System.Web.Http.HttpPostAttribute;
using ElreLio.AppLogic;

namespace ElreLio
{
    [Authorize]
    [RoutePrefix("api/requests")]
    public class RequestsController : BaseApiController
    {
        /// <summary>
        /// Returns HTTP 400 with the given text; Get uses it when a limitations or quota query
        /// lacks its required values.
        /// </summary>
        private IHttpActionResult returnBadParametersResult(string errorMessage)
        {
            return BadRequest(errorMessage);
        }

        // GET: api/requests
        [HttpGet, Route("")]
        public async Task<IHttpActionResult> Get(
            [FromUri] string requestUTC = "0",
            [FromUri] string fromDate = "",
            [FromUri] string toDate = "",
            [FromUri] string limitations = "",
            [FromUri] string quota = "")
        {
            // The checks run in this order: license (403 with its message), then login, then the
            // GetIO permission (both 401); the cache is prepared only after all of them pass.
            string message = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(message))
            {
                return Content(HttpStatusCode.Forbidden, message);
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

            DateTime? start = null;
            DateTime? end = null;
            // fromDate and toDate are read with the requestUTC flag, but StartPeriod and EndPeriod
            // below replace them when present and non-empty, and those are always read as UTC.
            bool utc = Helper.IsTrue(requestUTC);
            if (!string.IsNullOrEmpty(fromDate))
            {
                start = Common.GetDateTime(fromDate, utc);
            }

            if (!string.IsNullOrEmpty(toDate))
            {
                end = Common.GetDateTime(toDate, utc);
            }
            int valveId = 0;
            int requestId = 0;
            int days = 0;

            bool limitationsReq = false;
            bool quotaReq = false;

            var qp = Request.GetQueryNameValuePairs();
            if (qp != null)
            {
                // Keys are lowercased and compared case-insensitively, so StartPeriod, startperiod
                // and STARTPERIOD all match; two keys differing only in case make ToDictionary
                // throw ArgumentException.
                var args = qp.ToDictionary(kv => kv.Key.ToLower(), kv => kv.Value, StringComparer.OrdinalIgnoreCase);
                if (args.ContainsKey("StartPeriod") && !string.IsNullOrEmpty(args["StartPeriod"]))
                {
                    start = Common.GetDateTime(args["StartPeriod"], true);
                }
                if (args.ContainsKey("EndPeriod") && !string.IsNullOrEmpty(args["EndPeriod"]))
                {
                    end = Common.GetDateTime(args["EndPeriod"], true);
                }
                if (args.ContainsKey("ValveId"))
                {
                    // TryParse leaves 0 on a missing or non-numeric value; 0 is rejected in the
                    // limitations and quota branches and passed as is to GetRequest.
                    int.TryParse(args["ValveId"], out valveId);
                }
                if (args.ContainsKey("RequestId"))
                {
                    int.TryParse(args["RequestId"], out requestId);
                }
                if (args.ContainsKey("Days"))
                {
                    int.TryParse(args["Days"], out days);
                }
                // Only key presence matters, so Limitations with any value, even empty, selects
                // that mode; if both keys are given, Limitations wins and Quota is ignored.
                if (args.ContainsKey("Limitations"))
                {
                    limitationsReq = true;
                }
                else if (args.ContainsKey("Quota"))
                {
                    quotaReq = true;
                }
            }
            if (limitationsReq)
            {
                if (valveId > 0)
                {
                    // A missing start becomes DateTime.MinValue, and days is always passed, so an
                    // absent Days reaches GetDayLimits as 0 rather than the parameter default of
                    // 4.
                    return await GetLimitations(utc, valveId, start.HasValue ? start.Value : DateTime.MinValue, requestId, days);
                }
                else
                {
                    return returnBadParametersResult("ValveId = 0 OR StartPeriod is NULL");
                }
            }

            if (quotaReq)
            {
                // Quotas need both ends of the period as well as a valve.
                if (valveId > 0 && start.HasValue && end.HasValue)
                {
                    return await GetQuotas(utc, valveId, start.HasValue ? start.Value : DateTime.MinValue, end.HasValue ? end.Value : DateTime.MinValue);
                }
                else
                {
                    return returnBadParametersResult("ValveId = 0 OR StartPeriod is NULL");
                }
            }

            var requestsSal = new WDRequestSAL();
            // Supervisors pass user id 0 while other users pass their own id; the other filters
            // are the valve and the optional date range.
            var requests = await requestsSal.GetRequest(CurrentUser.User.Supervisor ? 0: CurrentUser.User.Id, 0, 0, valveId, false, start, end, null, null);
            if (requestsSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(requestsSal.ErrorMessage));
            }

            // Results are keyed by request Id below, so two requests with the same Id would make
            // ToDictionary throw.
            var infoList = requests.Select(eq => WDBuildInfo.GetRequestInfo(eq, utc, this)).ToList();
            
            var fi = new FullInfo
            {
                Requests = infoList.ToDictionary(r => r.Id, r => r),
            };

            return Ok(fi);
        }


        public async Task<IHttpActionResult> GetQuotas(bool utc, int valveId, DateTime startPeriod, DateTime endPeriod)
        {
            var requestsSal = new WDRequestSAL();

            // The period is widened to whole days: start becomes midnight of its day and end
            // becomes midnight of the following day, so an end of 15:30 turns into 00:00 the next
            // morning and the whole end day is included.
            startPeriod = startPeriod.Date;
            endPeriod = endPeriod.Date.AddDays(1);

            var response = await requestsSal.GetAnaulConsumtionDetails(0, 0, 0, 0, valveId, startPeriod, endPeriod);
            if (requestsSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(requestsSal.ErrorMessage));
            }
            if (response == null)
            {
                return InternalServerError(new ApplicationException("No data returned"));
            }
            return Ok(WDBuildInfo.GetQuotaRequestInfo(response));
        }

        /// <summary>
        /// Unlike the request list, this always passes the caller's own user id, supervisor or not;
        /// a null result is reported as a 500 just like a service error.
        /// </summary>
        public async Task<IHttpActionResult> GetLimitations(bool utc, int valveId, DateTime checkDate, int requestId, int days = 4)
        {
            var requestsSal = new WDRequestSAL();
            var values = await requestsSal.GetDayLimits(CurrentUser.User.Id, valveId, checkDate, requestId, days);
            if (requestsSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(requestsSal.ErrorMessage));
            }
            if (values == null)
            {
                return InternalServerError(new ApplicationException("No data returned"));
            }

            var res = new LimitationsListResult { Data = WDBuildInfo.GetLimitationsInfo(values, utc) };
            return Ok(res);
        }

        /// <summary>
        /// Wraps the limitations list so the JSON body has a single Data property.
        /// </summary>
        public class LimitationsListResult
        {
            public List<LimitationsInfo> Data { get; set; }
        }


        [HttpPost, Route("")]
        public virtual async Task<IHttpActionResult> Update([FromBody] postdata data, [FromUri] string requestUTC = "0")
        {
            // The body carries the changes as a JSON string, parsed here before the license and
            // login checks; malformed JSON makes JObject.Parse throw before any of those checks
            // run.
            string op = data.requestInfoStr;

            RequestResult result = new RequestResult();

            RequestInfoList requestInfo = null;

            if (!string.IsNullOrEmpty(op))
            {
                var jr = JObject.Parse(op); // Newtonsoft!!
                requestInfo = jr.ToObject<RequestInfoList>();
            }

            string message = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(message))
            {
                return Content(HttpStatusCode.Forbidden, message);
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

            // An empty string, or one that converts to null, is answered with InvalidParameter
            // inside a 200 response, not a 400.
            if (requestInfo == null)
            {
                result.Status = (int)SytarexServerErrorCodes.InvalidParameter;
                return Ok(result);
            }

            var service = new WDRequestSAL();
            bool utc = Helper.IsTrue(requestUTC);

            var requests = new List<WDRequest>();

            bool checkDuplicate = false;
            foreach (var ri in requestInfo.Requests)
            {
                // r is always built on a fresh factory request; it is used only for its Id check
                // and, when Id is 0, as the new entity to insert.
                var r = WDBuildInfo.GetRequest(ri, utc, this, new WDRequestFactory().CreateWDRequest());
                if (r.Id != 0)
                {
                    // A single unknown Id aborts the whole batch with NotFound before anything is
                    // saved, since Save runs only after the loop.
                    var current = await service.Get(r.Id);
                    if (current == null)
                    {
                        result.Status = (int)SytarexServerErrorCodes.NotFound;
                        return Ok(result);
                    }
                    // Wrapping current in a ChangeTrackingCollection turns on change tracking, so
                    // applying ri to it in the next call sets its TrackingState to Modified when a
                    // value changes; unchanged existing requests are then left out of the batch.
                    var requestCollection = new ChangeTrackingCollection<WDRequest>(new List<WDRequest> { current });
                    WDBuildInfo.GetRequest(ri, utc, this, current);
                    if (ri.Delete)
                    {
                        requests.Add(current);
                        current.TrackingState = TrackingState.Deleted;
                    }
                    else
                    {
                        if (current.TrackingState != TrackingState.Unchanged)
                        {
                            requests.Add(current);
                        }
                    }
                }
                else
                {
                    // Delete is honoured only for existing Ids; an item with Id 0 is always
                    // inserted.
                    r.TrackingState = TrackingState.Added;
                    requests.Add(r);
                }

                // A single item asking for the ongoing-weeks check switches the whole batch to the
                // checked save.
                if (ri.CheckOngoingWeeks)
                {
                    checkDuplicate = true;
                }
            }

            var problems = new List<string>();

            if (checkDuplicate)
            {
                // The third Save argument enables the check; on success with no problems, the
                // response carries MaxOngoingWeeks in MaxOngoing.
                await service.Save(requests, false, true);
                if (service.ErrorCode == SytarexServerErrorCodes.NoError && ((service.Problems == null) || (service.Problems.Count == 0)))
                {
                    result.Status = (int)SytarexServerErrorCodes.NoError;
                    result.MaxOngoing = service.MaxOngoingWeeks;
                    return Ok(result);
                }
            }
            else
            {
                await service.Save(requests, false, false);
                if (service.ErrorCode == SytarexServerErrorCodes.NoError)
                {
                    if ((service.Problems == null) || (service.Problems.Count == 0))
                    {
                        result.Status = (int)SytarexServerErrorCodes.NoError;
                        return Ok(result);
                    }
                }
            }

            // This is reached on a service error or when problems were reported. Each ProblemCode
            // is turned into text and repeated texts are kept once, so three requests with the
            // same code yield one message.
            if (service.Problems != null && service.Problems.Count > 0)
            {
                foreach (var item in service.Problems.Values)
                {
                    foreach (var problem in item)
                    {
                        string text = WDRequestBL.GetProblemText(problem.ProblemCode);
                        if (!problems.Contains(text))
                        {
                            problems.Add(text);
                        }
                    }
                }
            }

            // Every outcome reaching here is reported as UpdateDatabaseError, with an empty
            // Problems list when the save failed without listing problems.
            result.Status = (int)SytarexServerErrorCodes.UpdateDatabaseError;
            result.Problems = problems;

            return Ok(result);
        }

        /// <summary>
        /// Body shape for Update: a single requestInfoStr property holding the RequestInfoList as
        /// JSON text.
        /// </summary>
        public class postdata
        {
            public string requestInfoStr { get; set; }
        }
    }
}
