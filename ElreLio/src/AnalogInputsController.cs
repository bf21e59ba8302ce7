using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using SeldeLia.AppLogic;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using WD.Model;

namespace ElreLio
{
    [AuthorizeAttribute]
    [RoutePrefixAttribute("api/analoginputs")]

    public class AnalogInputsController:BaseApiController
    {
        private IHttpActionResult returnBadParametersResult(string errorMessage)
        {
            return BadRequest(errorMessage);
        }

        /// <summary>
        /// Gets a list of all Analog inputs
        /// </summary>
        /// <remarks>
        /// It returns a list of analog input infomation such as name, description ... If the client is not authorized
        /// to get inputs and outputs, then Unauthorized is returned
        /// </remarks>
        [HttpGet]
        [Route("")]
        public async Task<IHttpActionResult> Get()
        {
            var licenseErrorMessage = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(licenseErrorMessage))
                return Content(HttpStatusCode.Forbidden, licenseErrorMessage);

            if (!await LoginUser())
                return Unauthorized();

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
                return Unauthorized();

            //Gets necessary data
            await ElreLioUtils.PrepareCacheData();

            //Gets all analog inputs
            var aisSal = new AnalogInputSAL();
            List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> analogInputs = await aisSal.GetLookup(0);
            if (aisSal.ErrorCode != SytarexServerErrorCodes.Success)
                return InternalServerError(new ApplicationException(aisSal.ErrorMessage));

            List<AnalogInputInfo> result = new List<AnalogInputInfo>();

            //Sorts data by id
            analogInputs = analogInputs.OrderBy(s => s.Id).ToList();

            //Fills the result to send back to the client
            foreach (var ai in analogInputs)
            {
                //Normally sensor unit is saved in cache, but for extra protection an empty unit is used if it is missing
                var unit = Cache.GetUnit(ai.Unit);
                if (unit == null)
                    unit = new Unit();

                AnalogInputInfo info = new AnalogInputInfo();
                info.Id = ai.Id;
                info.Name = ai.Name;
                info.Description = ai.Description;
                info.UnitCode = ai.Unit;
                info.Unit = unit.Abbreviation;
                info.SensorType = (int) ai.SensorType;
                result.Add(info);
            }

            return Ok(result);
        }

        /// <summary>
        /// Gets info about current (latest) recorded values for specified analog inputs
        /// </summary>
        /// <param name="requestUTC">
        /// Determine if log time is in UTC. Data is returnd from db in site timezone, if parameter is true then
        /// convert data to UTC. Default is 0 meaning that time is saved as is, can be 1 (=true), or 0(=false)
        /// </param>
        /// <param name="requestAnalogInputIds">
        /// Analog input ids to get the data for. Pass no id to get all analog inputs
        /// </param>
        /// <remarks>
        /// This function returns the latest value and sample time of the analog inputs along with their communication
        /// failure states. Requested analog inputs that the current user has no access to are left out
        /// </remarks>
        [HttpGet]
        [Route("Current/")]
        public async Task<IHttpActionResult> Current([FromUriAttribute(Name = "utc")]string requestUTC="0",
            [FromUriAttribute(Name="id")] int[] requestAnalogInputIds=null)
        {
            var licenseErrorMessage = await CheckSystemLicense();
            if (!string.IsNullOrEmpty(licenseErrorMessage))
                return Content(HttpStatusCode.Forbidden, licenseErrorMessage);

            if (!await LoginUser())
                return Unauthorized();

            if (!await IsClientAuthorized(ApiPermissions.GetIO))
                return Unauthorized();

            //Gets necessary data
            await ElreLioUtils.PrepareCacheData();

            bool utc = Helper.IsTrue(requestUTC);
            var analogInputIds = new List<int>();
            if (requestAnalogInputIds != null)
                analogInputIds = requestAnalogInputIds.ToList();

            await FillUserAuthorizations();

            var aisSal = new AnalogInputSAL();
            List<AI> ais = new List<AI>();
            List<FldUnitViewLookupData> units = new List<FldUnitViewLookupData>(); 
            Dictionary<int,FldUnitViewLookupData> mapFieldUnits=new Dictionary<int,FldUnitViewLookupData>();

            //Get field unit of requested analog inputs
            //Needed to know about if field unit is suspended of has failiure communication
            if (analogInputIds.Count > 0)
            {
                List<AI> aisToRemove = new List<AI>();
                ais = await aisSal.Get(analogInputIds);
                if (aisSal.ErrorCode != SytarexServerErrorCodes.Success)
                    return InternalServerError(new ApplicationException(aisSal.ErrorMessage));
                if (ais == null)
                    return InternalServerError(new ApplicationException("Cannot get analog inputs data"));


                foreach (AI ai in ais)
                {
                    //We remove analog inputs that user does not have access
                    if (GetAccessType(ai) == Role.AccessType.None)
                        aisToRemove.Add(ai);
                }

                foreach(AI ai in aisToRemove)
                {
                    ais.Remove(ai);
                }
            }
            else
            {
                ais = await aisSal.GetAIsInFieldUnit(0, false, true, false);
                if (aisSal.ErrorCode != SytarexServerErrorCodes.Success)
                    return InternalServerError(new ApplicationException(aisSal.ErrorMessage));
                if (ais == null)
                    return InternalServerError(new ApplicationException("Cannot get analog inputs data"));
                ais.RemoveAll(ai => GetAccessType(ai) == Role.AccessType.None);
            }

            foreach (AI ai in ais)
            {
                if (!mapFieldUnits.ContainsKey(ai.FieldUnitId))
                    mapFieldUnits.Add(ai.FieldUnitId, null);
            }

            foreach (FieldUnit unit in await new FieldUnitSAL().GetByIds(mapFieldUnits.Keys.ToList(), false, false))
            {
                mapFieldUnits[unit.Id] = new FldUnitViewLookupData() { Id = unit.Id, AccessId = unit.AccessId, CommFailureSince = unit.CommFailureSince, SuspendCommunication = unit.SuspendCommunication };
            }
            AnalogInputsCurrentResult results4device = new AnalogInputsCurrentResult();

            results4device.Data = new List<AnalogInputCurrent>();

                    foreach (AI ai in ais)
                    {
                        AnalogInputCurrent result = new AnalogInputCurrent();
                        result.Id = ai.Id;
                        result.LastSampleTime = Common.GetDateTime(ai.LastSample, utc);
                        result.Value = ai.Value;
                        result.HasCommFailureWithAnalogInput = AnalogInputBL.HasCommFail(ai.StatusBits??0);
                        result.HasCommFailureWithFieldUnit = mapFieldUnits[ai.FieldUnitId].CommFailureSince.GetValueOrDefault().Year > 2010;
                        results4device.Data.Add(result);
                    }
                    
            return Ok(results4device);
        }

        private SYTAREX.Domain.Role.AccessType GetAccessType(AI ai)
        {
            var authority = UserBL.GetUserAuthority(CurrentUser.User, userRolesDic, userDomainsDic,
               Role.Authorities.IODefAccess, ai.FieldUnitId, 0, IccEntityType.None, IccEntityType.AnalogInput, ai.Id);
            if (authority >= 10)
                return Role.AccessType.EditAll;
            if (authority >= 5)
                return Role.AccessType.EditAll;
            if (authority >= 1)
                return Role.AccessType.ViewOnly;
            return Role.AccessType.None;
        }

        /// <summary>
        /// These information must be displayed in a list or in a dropdown in the client
        /// so that the user is able to select which analog input to plot
        /// </summary>
        public class AnalogInputInfo
        {
            /// <summary>
            /// Id of analog input that will be used in future request to get log data of this analog input
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// The name of analog input that must be displayed 
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Description of analog input that must be displayed if exists
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Symbol of unit
            /// </summary>
            public string Unit { get; set; }

            /// <summary>
            /// Code of unit
            /// </summary>
            public int UnitCode { get; set; }

            /// <summary>
            /// Sensor type
            /// </summary>
            public int SensorType { get; set; }

        }
    
        /// <summary>
        /// Contains current value of analog input, last recored sample time, and communication failure states
        /// </summary>
        public class AnalogInputCurrent
        {
            /// <summary>
            /// Analog input id
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Current value/last recored value
            /// </summary>
            public double Value { get; set; }

            /// <summary>
            /// Last recorded sample time
            /// </summary>
            public string LastSampleTime { get; set; }

            /// <summary>
            /// True if analog inputs field unit is in communication failure
            /// </summary>
            public bool HasCommFailureWithFieldUnit { get; internal set; }

            /// <summary>
            /// True if analog input is in communication failure
            /// </summary>
            public bool HasCommFailureWithAnalogInput { get; internal set; }
        }

        /// <summary>
        /// Hold log data of analog input
        /// </summary>
        public class AnalogInputHistoryData
        {
            public AnalogInputHistoryData(int analogInputId)
            {
                Id = analogInputId;
            }

            /// <summary>
            /// Analog input id
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Average value in the specified period
            /// </summary>
            public double Average { get; set; }

            /// <summary>
            /// Max recored value in the specified period
            /// </summary>
            public double Maximum { get; set; }

            /// <summary>
            /// Min recored value in the specified period
            /// </summary>
            public double Minimum { get; set; }
        }

        public class AnalogInputsCurrentResult
        {
            public List<AnalogInputCurrent> Data { get; set; }
        }
        public class AnalogInputsHistoryResult
        {
            public AnalogInputsHistoryResult()
            {
                Data = new List<AnalogInputPeriodData>();
            }

            public List<AnalogInputPeriodData> Data { get; set; }
        }

        /// <summary>
        /// Hold data of analog input(s) for one period. For example if specified resolution
        /// is hourly, then this class is used to hold logs of analog input(s) for one specific hour
        /// </summary>
        public class AnalogInputPeriodData
        {
            public AnalogInputPeriodData()
            {
                Data = new List<AnalogInputHistoryData>();
            }

            /// <summary>
            /// Log time
            /// </summary>
            public string Time { get; set; }

            /// <summary>
            /// Data of requested analog input(s)
            /// </summary>
            public List<AnalogInputHistoryData> Data { get; set; }
        }

        /// <summary>
        /// Holds request for analog input log data
        /// </summary>
        public class RequestAnalogInputsHistory
        {
            /// <summary>
            /// Resolution of log time
            /// </summary>
            public int Resolution { get; set; }

            /// <summary>
            /// Start of time in ISO 8601 format, that is selected
            /// by user and sent to server
            /// </summary>
            public string FromDateTime { get; set; }

            /// <summary>
            /// End of time in ISO 8601 format, that is selected
            /// by user and sent to server
            /// </summary>
            public string ToDateTime { get; set; }

            /// <summary>
            /// Duration of custom resolution
            /// </summary>
            public int CustomResolutionDuration { get; set; }

            /// <summary>
            /// Analog input ids
            /// </summary>
            public int[] id { get; set; }
        }
    }
}
