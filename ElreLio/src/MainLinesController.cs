/*
 * Serves main line data over api/mainlines: a lookup list of lines with their meter and main
 * valve, and a current-state snapshot with status, alarm and last sample time. Every action passes
 * the same gate in order: license, then login, then the GetIO permission. Get can be limited to
 * given ids but applies no per-line access filter. Current loads the user's authorizations and
 * drops every line GetAccessType rates as None. It then fetches the field units of the remaining
 * lines, once each, to derive a field unit communication failure flag.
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
    [RoutePrefix("api/mainlines")]
    public partial class MainLinesController : BaseApiController
    {
        #region Main Lines List
        /// <summary>
        /// Lookup projection of a main line; Meter carries the line's MeterID, while MainValve and
        /// MeterType are copied unchanged from the lookup record.
        /// </summary>
        public class MainLine 
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int Meter { get; set; }
            public int MainValve { get; set; }
            public byte MeterType { get; internal set; }
        }
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get([FromUri(Name = "id")]int[] requestMainLineIds = null)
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


            var mlSal = new MainLineSAL();

            // Get main lines
            var mainLinesIds = new List<int>();
            // Omitted id values leave the list empty, which selects the fetch of every line.
            if (requestMainLineIds != null)
            {
                mainLinesIds = requestMainLineIds.ToList();
            }

            List<MainLineLookupData> mainLines;

            // GetLookup(0) reads all lines across field units; the list overload reads only the
            // given ids.
            if (mainLinesIds.Count == 0)
            {
                // get all lines in all field units
                mainLines = await mlSal.GetLookup(0);
            }
            else
            {
                // get main lines by ids
                mainLines = await mlSal.GetLookup(mainLinesIds);
            }

            // The service signals failure through ErrorCode, not an exception; anything but
            // NoError becomes a 500 with its message.
            if (mlSal.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return InternalServerError(new ApplicationException(mlSal.ErrorMessage));
            }

            await ElreLioUtils.PrepareCacheData();

            var mapMainLines = new Dictionary<int, MainLineLookupData>(mainLines.Count);

            var mainLinesIdsToSearch = new List<int>();
            var data = new List<MainLine>();
            // Lines are sent in the order the service returned them; no sorting is applied here.
            foreach (var mainLine in mainLines)
            {
                mapMainLines.Add(mainLine.Id, mainLine);
                mainLinesIdsToSearch.Add(mainLine.Id);
                var record = new MainLine
                {
                    Id = mainLine.Id,
                    Name = mainLine.Name,
                    Description = mainLine.Description,
                    MainValve = mainLine.MainValve,
                    Meter = mainLine.MeterID,
                    MeterType = mainLine.MeterType
                };
                data.Add(record);
            }

            return Ok(data);
        }
        #endregion

        #region Current Data
        /// <summary>
        /// Live state of one line; Status and Alarm are passed on as the integer codes stored on
        /// the line.
        /// </summary>
        public class MainLineCurrent
        {
            public int Id { get; set; }
            public int Status { get; set; }
            public int Alarm { get; set; }
            public string LastSampleTime { get; set; }
            public bool HasCommFailureWithFieldUnit { get; internal set; }
        }

        public class MainLinesCurrentResult
        {
            public List<MainLineCurrent> Data { get; set; }
        }

        [HttpGet]
        [HttpPost]
        [Route("Current/")]
        public async Task<IHttpActionResult> Current([FromUri(Name = "utc")]string requestUTC = "0",
                                                     [FromUri(Name = "id")]int[] requestMainLineIds = null)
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

            // Must be awaited before GetAccessType runs, since that method reads userRolesDic and
            // userDomainsDic.
            await FillUserAuthorizations();

            // Defaults to "0"; the resulting flag decides how GetDateTime renders each
            // LastSampleTime.
            var utc = Helper.IsTrue(requestUTC);

            await ElreLioUtils.PrepareCacheData();

            var mainLinesIds = new List<int>();
            if (requestMainLineIds != null)
            {
                mainLinesIds = requestMainLineIds.ToList();
            }

            var mlsSal = new MainLineSAL();

            // Get main lines
            var mls = new List<SYTAREX.Domain.MainLine>();
            var fus = new List<FldUnitViewLookupData>();
            Dictionary<int, FldUnitViewLookupData> mapFieldUnits = new Dictionary<int, FldUnitViewLookupData>();

            // When ids are given, only those lines are loaded; otherwise all lines of all field
            // units are loaded. Both paths strip lines with no access, so a requested id the user
            // may not see is left out without an error.
            if (mainLinesIds.Count > 0)
            {
                var mlsToRemove = new List<SYTAREX.Domain.MainLine>();

                mls = await mlsSal.GetByIds(mainLinesIds, false, true);

                if (mlsSal.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(mlsSal.ErrorMessage));
                }

                if (mls == null)
                {
                    return InternalServerError(new ApplicationException("Cannot get main lines data"));
                }

                // Inaccessible lines are collected, then removed in a second loop, because
                // removing from mls inside its own foreach would throw.
                foreach (var m in mls)
                {
                    if (GetAccessType(m) == Role.AccessType.None)
                    {
                        mlsToRemove.Add(m);
                    }
                }

                foreach (var m in mlsToRemove)
                {
                    mls.Remove(m);
                }
            }
            else
            {
                // get all lines in all field units
                mls = await mlsSal.GetFromFieldUnit(0, false, false, false, false, IccEntityType.None);

                if (mlsSal.ErrorCode != SytarexServerErrorCodes.NoError)
                {
                    return InternalServerError(new ApplicationException(mlsSal.ErrorMessage));
                }

                if (mls == null)
                {
                    return InternalServerError(new ApplicationException("Cannot get main line data"));
                }

                // Applies the same access rule as the id branch, in a single pass.
                mls.RemoveAll(line => GetAccessType(line) == Role.AccessType.None);
            }

            // Each distinct field unit id is stored once with a null value, so the later service
            // call asks for every unit only once.
            foreach (var m in mls)
            {
                if (!mapFieldUnits.ContainsKey(m.FieldUnitId))
                {
                    mapFieldUnits.Add(m.FieldUnitId, null);
                }
            }

            var fieldSal = new FieldUnitSAL();
            // The null placeholders are overwritten by lookup records built from the returned
            // units.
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


            var data = new MainLinesCurrentResult();
            data.Data = new List<MainLineCurrent>();
            foreach (var ml in mls)
            {
                // The field unit flag is set only when CommFailureSince has a year after 2010. A
                // null time falls back to DateTime.MinValue, year 1, and yields false.
                data.Data.Add(new MainLineCurrent
                {
                    Id = ml.Id,
                    LastSampleTime = WD.Model.Common.GetDateTime(ml.LastSample, utc),
                    Status = ml.Status,
                    Alarm = ml.Alarm,
                    HasCommFailureWithFieldUnit = (mapFieldUnits[ml.FieldUnitId].CommFailureSince ?? DateTime.MinValue).Year > 2010
                });
            }

            return Ok(data);
        }
        #endregion

        /// <summary>
        /// Turns the user's numeric authority over one line into an access level; the authority is
        /// computed under MainLineDefAccess with the line's field unit and id. EditAll, ViewOnly
        /// and Operate are tested in that order, and the first threshold met is returned. Below all
        /// three the result is None, which hides the line from Current.
        /// </summary>
        private Role.AccessType GetAccessType(SYTAREX.Domain.MainLine m)
        {
            var accType = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic, Role.Authorities.MainLineDefAccess,
                m.FieldUnitId, 0, IccEntityType.None, IccEntityType.MainLine, m.Id);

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
