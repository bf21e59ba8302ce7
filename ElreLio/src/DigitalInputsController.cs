/*
 * Serves read-only digital input data over the api/digitalinputs routes: a list of inputs with
 * names and descriptions, and a current-state snapshot per input. Both actions pass the same gate
 * in the same order: the license check, then login, then the GetIO client permission. They touch
 * the cache and services only after that gate. The Current action also loads the user's
 * authorizations and runs each input through GetAccessType, dropping any the user has no access
 * to. It then looks up the field units of the remaining inputs to flag communication failures.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;

namespace ElreLio
{
    [Authorize]
    [RoutePrefix("api/digitalinputs")]
    public partial class DigitalInputsController : BaseApiController
    {
        /// <summary>
        /// Wraps BadRequest so a parameter error reaches the client as a 400 carrying errorMessage.
        /// </summary>
        private IHttpActionResult returnBadParametersResult(string errorMessage)
        {
            return BadRequest(errorMessage);
        }

        #region Digital Inputs List

        /// <summary>
        /// Trimmed projection of a digital input returned by Get: only id, name and description.
        /// </summary>
        public class DigitalInputInfo
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get()
        {
            // A non-empty string from the license check is the reason for refusal and becomes the
            // 403 body; a null or empty string lets the request continue.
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

            // Runs only after all three gates pass, so rejected requests never trigger cache
            // preparation.
            await ElreLioUtils.PrepareCacheData();

            var disSal = new DigitalInputSAL();

            // Get digital inputs
            var dis = await disSal.GetDIsLookupInFieldUnitAsync(0, null, null);

            // The service reports failure through ErrorCode rather than by throwing, so the code
            // is checked before the result is used; anything other than NoError becomes a 500
            // carrying the service's message.
            if (disSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(disSal.ErrorMessage));
            }

            var data = new List<DigitalInputInfo>();
            // Sorting by Id gives a stable output order; for example, inputs returned as 7, 2, 5
            // are sent as 2, 5, 7.
            dis = dis.OrderBy(s => s.Id).ToList();
            foreach (var d in dis)
            {
                var info = new DigitalInputInfo();

                info.Id = d.Id;
                info.Name = d.Name;
                info.Description = d.Description;

                data.Add(info);
            }
            return Ok(data);
        }
        #endregion

        #region Current Data
        /// <summary>
        /// One input's live state: Status is true only when its status bits read as stable on, and
        /// the two failure flags separate a fault on the input itself from one on its field unit.
        /// </summary>
        public class DigitalInputCurrent
        {
            public int Id { get; set; }

            public bool Status { get; set; }

            /// <summary>
            /// Text produced by WD.Model.Common.GetDateTime from the last sample, rendered
            /// according to the request's utc flag.
            /// </summary>
            public string LastSampleTime { get; set; }            
            public bool HasCommFailureWithFieldUnit { get; internal set; }
            public bool HasCommFailureWithDigitalInput { get; internal set; }
        }

        public class DigitalInputsCurrentResult
        {
            public List<DigitalInputCurrent> Data { get; set; }
        }

        [HttpGet]
        [HttpPost]
        [Route("Current/")]
        public async Task<IHttpActionResult> Current([FromUri(Name = "utc")]string requestUTC = "0",
                                                     [FromUri(Name = "id")]int[] requestDigitalInputIds = null)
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

            // Awaited before any GetAccessType call, since that method reads userRolesDic and
            // userDomainsDic.
            await FillUserAuthorizations();

            // The utc query value defaults to "0"; Helper.IsTrue turns it into the flag that
            // decides how LastSampleTime is rendered.
            var utc = Helper.IsTrue(requestUTC);

            await ElreLioUtils.PrepareCacheData();

            var digitalInputsIds = new List<int>();
            // Omitted id values leave the list empty, which selects the all-inputs branch below.
            if (requestDigitalInputIds != null)
            {
                digitalInputsIds = requestDigitalInputIds.ToList();
            }

            var disSal = new DigitalInputSAL();

            // Get digital inputs
            var dis = new List<DI>();
            var fus = new List<FldUnitViewLookupData>();
            Dictionary<int, FldUnitViewLookupData> mapFieldUnits = new Dictionary<int, FldUnitViewLookupData>();

            // With ids given, only those inputs are fetched; otherwise every input of every field
            // unit is fetched (field unit 0, no entity type). Either way, inputs with no access
            // are removed, so requested ids the user may not see are left out without an error.
            if (digitalInputsIds.Count > 0)
            {
                var disToRemove = new List<DI>();

                dis = await disSal.Get(digitalInputsIds);

                if (disSal.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(disSal.ErrorMessage));
                }

                if (dis == null)
                {
                    return InternalServerError(new ApplicationException("Cannot get digital inputs data"));
                }

                // Inaccessible inputs are gathered first and removed in a second loop, since
                // removing from dis while enumerating it would throw.
                foreach (var di in dis)
                {
                    if (GetAccessType(di) == Role.AccessType.None)
                    {
                        disToRemove.Add(di);
                    }
                }

                foreach (var d in disToRemove)
                {
                    dis.Remove(d);
                }
            }
            else
            {
                dis = await disSal.GetDIsInFieldUnitAsync(0, IccEntityType.None, null, null);

                if (disSal.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(disSal.ErrorMessage));
                }

                if (dis == null)
                {
                    return InternalServerError(new ApplicationException("Cannot get digital inputs data"));
                }

                dis.RemoveAll(di => GetAccessType(di) == Role.AccessType.None);
            }

            // Collects each distinct field unit id once, with a null placeholder, so the field
            // unit service is asked for each unit only a single time.
            foreach (var di in dis)
            {
                if (!mapFieldUnits.ContainsKey(di.FieldUnitId))
                {
                    mapFieldUnits.Add(di.FieldUnitId, null);
                }
            }

            var fieldSal = new FieldUnitSAL();
            // Replaces each placeholder with a lookup record holding the returned unit's access
            // id, failure time and suspend flag.
            var fieldList = await fieldSal.GetByIds(mapFieldUnits.Keys.ToList(), false, false);
            foreach (var fu in fieldList)
            {
                mapFieldUnits[fu.Id] = new FldUnitViewLookupData
                {
                    Id = fu.Id,
                    AccessId = fu.AccessId,
                    CommFailureSince = fu.CommFailureSince,
                    SuspendCommunication = fu.SuspendCommunication
                };
            }


            var data = new DigitalInputsCurrentResult();
            data.Data = new List<DigitalInputCurrent>();
            foreach (var di in dis)
            {
                // HasCommFailureWithFieldUnit is true only when the unit's CommFailureSince year
                // is above 2010. A null time falls back to DateTime.MinValue, year 1, and gives
                // false, as does any time in 2010 or earlier.
                data.Data.Add(new DigitalInputCurrent
                {
                    Id = di.Id,
                    LastSampleTime = WD.Model.Common.GetDateTime(di.LastSample, utc),
                    Status = DigitalInputBL.IsStableOn(di.StatusBits),
                    HasCommFailureWithDigitalInput = DigitalInputBL.HasCommFail(di.StatusBits),
                    HasCommFailureWithFieldUnit = (mapFieldUnits[di.FieldUnitId].CommFailureSince ?? DateTime.MinValue).Year > 2010
                });
            }

            return Ok(data);
        }
        #endregion

        #region History

        /// <summary>
        /// Request shape for a history query: a time range as strings plus the input ids.
        /// </summary>
        public class RequestDigitalInputsHistory
        {
            public string FromDateTime { get; set; }
            public string ToDateTime { get; set; }
            public int[] id { get; set; }
        }

        public class DigitalInputHistoryData
        {
            /// <summary>
            /// Fixes the input id at construction; Status and Time are set afterwards.
            /// </summary>
            public DigitalInputHistoryData(int digitalInputId)
            {
                this.Id = digitalInputId;
            }

            public int Id { get; set; }
            public bool Status { get; set; }
            public string Time { get; set; }
        }

        public class DigitalInputsHistoryResult
        {
            public List<DigitalInputHistoryData> Data { get; set; }
        }

        #endregion

        /// <summary>
        /// Maps the user's numeric authority over one input to an access level; the authority comes
        /// from IODefAccess with the input's field unit and id. The thresholds are tried in the
        /// order EditAll, ViewOnly, Operate, and the first one the value reaches is returned. A
        /// value below all three means None, which the Current action treats as hidden.
        /// </summary>
        private Role.AccessType GetAccessType(DI di)
        {
            var accType = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic, Role.Authorities.IODefAccess,
                di.FieldUnitId, 0, IccEntityType.None, IccEntityType.DigitalInput, di.Id);

            if (accType >= (int)Role.AccessType.EditAll)
            {
                return Role.AccessType.EditAll;
            }

            if (accType >= (int)Role.AccessType.ViewOnly)
            {
                return Role.AccessType.ViewOnly;
            }

            if (accType >= (int)Role.AccessType.Operate)
            {
                return Role.AccessType.Operate;
            }
            return Role.AccessType.None;
        }
    }
}
