/*
 * Serves map-layer rows as JSON, one action per irrigation or hardware entity kind, each following
 * the same sequence. The sequence is: prepare the session, authenticate, check the user's
 * per-layer visibility flag, query a service object by domain or field unit, stop on the service's
 * error code, then build display rows with UpdateList. Before responding, each action hands the
 * raw entities to realTimeData together with that entity's property set and the service timestamp.
 * Failures come back as {error, code}, while hidden layers and successes share the {rows: [...]}
 * shape. The fert pump and main line actions also load their linked meters into realTimeData.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using SYTAREX.Application;
using SYTAREX.Common;


namespace ElreLio.Controllers
{
    public partial class GISController : BaseController
    {
        #region Filter Controllers

        #region Logic Flags
        /// <summary>
        /// Chooses the query by parameter: a positive domainId queries by domain and ignores
        /// fieldUnitId. With both parameters left at 0, the call still goes to GetByFieldUnitId(0,
        /// ...), so what comes back then is up to the service.
        /// </summary>
        public virtual async Task<ActionResult> GetUserLogicFlags(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserLogicFlags");
            // Session preparation and login run before the visibility check because
            // ActiveUserFilterViews reads the current user from Session; every action in this
            // class keeps this order.
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            // When no user model is in session, ActiveUserFilterViews yields a fresh
            // UserFilterView, so this flag then takes that object's default value. A hidden layer
            // answers with empty rows, not an error, so the client sees no items.
            if (!ActiveUserFilterViews.Map_LogFlag)
                return GetEmptyList();


            IccEntityType iccType = IccEntityType.LogicFlag;
            // The default zoom is fetched before the service query and handed to UpdateList, which
            // combines it with each entity to build the returned rows.
            var defaultZoom = await this.GetDefaultZoom(UserId);

            LogicFlagSAL service = new LogicFlagSAL();
            List<LogicFlag> list;

            // Precedence example: domainId=5 and fieldUnitId=12 queries domain 5 only, and
            // fieldUnitId is not used.
            if (domainId > 0)
                list = await service.GetByDomain(domainId, false, IccEntityType.None);
            else
                list = await service.GetByFieldUnitId(fieldUnitId, false, false, IccEntityType.None);

            // The service reports failure through ErrorCode and ErrorMessage instead of throwing.
            // Returning here skips both UpdateList and the realtime fill, so no partial rows are
            // sent.
            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);

            // The map built from the fetched entities goes to UpdateList in the same argument slot
            // where the calc value and field unit actions pass an empty Dictionary<int,
            // FieldUnit>.
            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.LogicFlag, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            // The original entity list, not the converted fList, is registered with realTimeData,
            // keyed by the entity type and stamped with the timestamp the service holds after its
            // query.
            realTimeData.FillEntitiesData(list, iccType, LogicFlagBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserLogicFlags");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Fert Farm
        /// <summary>
        /// Fert farm rows are built like logic flags, but the domain branch calls GetBydomain with
        /// only the id, and the field unit branch passes false and IccEntityType.None.
        /// </summary>
        public virtual async Task<ActionResult> GetUserFertFarms(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserFertFarms");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_FertFarm)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.FertFarm;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            FertFarm_SAL service = new FertFarm_SAL();
            List<FertFarm> list;

            if (domainId > 0)
                list = await service.GetBydomain(domainId);
            else
                list = await service.GetByFieldUnit(fieldUnitId, false, IccEntityType.None);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.FertFarm, list);
            // Unlike most actions here, the service instance itself is also passed to UpdateList;
            // the main line action does the same.
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap, service);

            realTimeData.FillEntitiesData(list, iccType, FertFarmBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserFertFarms");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Fert Pump
        /// <summary>
        /// Besides the pumps themselves, also registers the flow meters listed in the service's
        /// Meter_Lookup with realTimeData; those meters are not added to the returned rows.
        /// </summary>
        public virtual async Task<ActionResult> GetUserFertPumps(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserFertPumps");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_FertPump)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.FertPump;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            FertPumpSAL service = new FertPumpSAL();
            List<FertPump> list;

            // Both branches pass true then false to the service, unlike the filter program action,
            // which passes false, false.
            if (domainId > 0)
                list = await service.GetFromDomain(domainId, true, false);
            else
                list = await service.GetFromFieldUnit(fieldUnitId, true, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.FertPump, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            realTimeData.FillEntitiesData(list, iccType, FertPumpBL.RealtimeDatabaseProperties, service.TimeStamp);

            // get Flow Meter
            List<int> ids = new List<int>();
            // Meter_Lookup is read from the same service instance after the pump query, and only
            // the Id of each entry is kept.
            foreach (MeterLookupData data in service.Meter_Lookup)
                ids.Add(data.Id);

            // The meter service is called only when at least one id was collected, so a pump list
            // with no linked meters makes no extra request.
            if (ids.Count > 0)
            {
                var mService = new MeterDI_SAL();
                var loadData = await mService.Get(ids);

                // Meters are registered under IccEntityType.MeterDI with MeterBL's property set
                // and the meter service's own timestamp, not the pump service's.
                realTimeData.FillEntitiesData(loadData, IccEntityType.MeterDI, MeterBL.RealtimeDatabaseProperties, mService.TimeStamp);

            }

            log("Exit GetUserFertPumps");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Fert Tank
        /// <summary>
        /// Same flow as the other fert actions. The field unit branch calls GetByFieldUnit with two
        /// arguments, while the domain branch uses GetFromDomain with three.
        /// </summary>
        public virtual async Task<ActionResult> GetUserFertTanks(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserFertTanks");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            // Map_FertTank is a nullable bool, and the ?? true treats an unset value as visible;
            // the other layer flags are plain bools negated directly.
            if (!(ActiveUserFilterViews.Map_FertTank ?? true))
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.FertTank;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            FertTank_SAL service = new FertTank_SAL();
            List<FertTank> list;

            if (domainId > 0)
                list = await service.GetFromDomain(domainId, true, false);
            else
                list = await service.GetByFieldUnit(fieldUnitId, true);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.FertTank, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            realTimeData.FillEntitiesData(list, iccType, FertTankBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserFertTanks");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);

        }
        #endregion

        #region Filter Programs
        /// <summary>
        /// Filter programs use GetFromDomain and GetFromFieldUnit with both extra flags false, and
        /// follow the common error check, map, rows and realtime sequence.
        /// </summary>
        public virtual async Task<ActionResult> GetUserFilterPrograms(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserFilterPrograms");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_FilterProgram)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.FilterProgram;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            FilterProgramSAL service = new FilterProgramSAL();
            List<FilterProgram> list;

            if (domainId > 0)
                list = await service.GetFromDomain(domainId, false, false);
            else
                list = await service.GetFromFieldUnit(fieldUnitId, false, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.FilterProgram, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            realTimeData.FillEntitiesData(list, iccType, FilterProgramBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserFilterPrograms");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Calc Value Digitals
        /// <summary>
        /// Takes no domain or field unit filter: it fetches calc values through GetCalcValues,
        /// restricted to the CalcValueDigital type.
        /// </summary>
        public virtual async Task<ActionResult> GetUserCalcValueDigitals()
        {
            log("GetUserCalcDigital");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_CVD)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.CalcValueDigital;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            CalcValueSAL service = new CalcValueSAL();
            List<CalcValue> list = null;


            // The null initializer above is replaced here unconditionally, so the error code check
            // is what guards the rest of the method.
            list = await service.GetCalcValues(IccEntityType.CalcValueDigital, false, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            // No field unit map is built for calc values; an empty dictionary fills the UpdateList
            // parameter instead.
            var fList = this.UpdateList(list, iccType, defaultZoom, new Dictionary<int, FieldUnit>());

            realTimeData.FillEntitiesData(list, iccType, CalcValueBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserCalcDigital");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Calc Value Analogs
        /// <summary>
        /// Mirrors the digital action, but requests the CalcValueAnalog type and is gated by
        /// Map_CVA; both actions share CalcValueBL's realtime property set.
        /// </summary>
        public virtual async Task<ActionResult> GetUserCalcValueAnalogs()
        {
            log("GetUserCalcAnalog");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_CVA)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.CalcValueAnalog;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            CalcValueSAL service = new CalcValueSAL();
            List<CalcValue> list = null;

            list = await service.GetCalcValues(IccEntityType.CalcValueAnalog, false, false);


            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fList = this.UpdateList(list, iccType, defaultZoom, new Dictionary<int, FieldUnit>());

            realTimeData.FillEntitiesData(list, iccType, CalcValueBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserCalcAnalog");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        /// <summary>
        /// Reads Session["CurrentUser"] on every access, with no caching. A missing session entry,
        /// a value of another type (the as cast yields null) or a user without filter views all
        /// produce a new default UserFilterView, which is not stored back.
        /// </summary>
        private UserFilterView ActiveUserFilterViews
        {
            get
            {
                var user = Session["CurrentUser"] as UserModel;
                if (user != null && user.UserFilterViews != null)
                    return user.UserFilterViews;

                return new UserFilterView();
            }
        }

        /// <summary>
        /// Uses the same {rows} shape as a successful response, so callers need no separate case
        /// for a hidden layer.
        /// </summary>
        private JsonResult GetEmptyList()
        {
            return Json(new { rows = new object[0] }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Main Lines
        /// <summary>
        /// Returns main lines and also registers two kinds of linked meters with realTimeData:
        /// plain meters from Meter_Lookup and virtual meters from VirtualMeter_Lookup.
        /// </summary>
        public virtual async Task<ActionResult> GetUserMainLines(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserMAinLines");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_MainLine)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.MainLine;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            MainLineSAL service = new MainLineSAL();
            List<MainLine> list;

            if (domainId > 0)
                list = await service.GetFromDomain(domainId, true, false);
            else
                list = await service.GetFromFieldUnit(fieldUnitId, true, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.MainLine, list);
            // The service is passed to UpdateList, as in the fert farm action.
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap, service);

            realTimeData.FillEntitiesData(list, iccType, MainLineBL.RealtimeDatabaseProperties, service.TimeStamp);

            // get meter By
            List<int> ids = new List<int>();
            // Meter ids come from the main line service's Meter_Lookup after the query and are
            // fetched only when the list is non-empty.
            foreach (MeterLookupData data in service.Meter_Lookup)
                ids.Add(data.Id);

            if (ids.Count > 0)
            {
                var mService = new MeterDI_SAL();
                var loadData = await mService.Get(ids);

                realTimeData.FillEntitiesData(loadData, IccEntityType.MeterDI, MeterBL.RealtimeDatabaseProperties, mService.TimeStamp);

            }
            // get Virtual meter By
            ids = new List<int>();
            foreach (MeterLookupData data in service.VirtualMeter_Lookup)
                ids.Add(data.Id);

            if (ids.Count > 0)
            {
                var mService = new VirtualMeterSAL();
                var loadData = await mService.Get(ids);

                // Virtual meters are registered under IccEntityType.VirtualMeter but reuse
                // MeterBL's property set, with the timestamp from VirtualMeterSAL.
                realTimeData.FillEntitiesData(loadData, IccEntityType.VirtualMeter, MeterBL.RealtimeDatabaseProperties, mService.TimeStamp);
            }
            log("Exit GetUserMAinLines");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);

        }

        #endregion

        #region Field Unit
        /// <summary>
        /// Uses a three-way choice instead of two. A positive domainId loads all units of that
        /// domain; otherwise a positive fieldUnitId loads that single unit; otherwise every field
        /// unit is loaded with GetAll.
        /// </summary>
        public virtual async Task<ActionResult> GetUserFieldUnits(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserFieldunit");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_FieldUnit)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.FieldUnit;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            FieldUnitSAL service = new FieldUnitSAL();
            List<FieldUnit> list = null;

            if (domainId > 0)
                list = await service.GetByDomain(domainId, false, false);
            else if (fieldUnitId > 0)
            {
                var f = await service.GetById(fieldUnitId, false, false);
                // When GetById returns null, list is left null and the method continues to the
                // error code check with it.
                if (f != null)
                {
                    list = new List<FieldUnit>();
                    list.Add(f);
                }
            }
            else
                list = await service.GetAll(false, false, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            // Field units get an empty dictionary here instead of a FillFieldUnitsMap result.
            var fList = this.UpdateList(list, iccType, defaultZoom, new Dictionary<int, FieldUnit>());

            realTimeData.FillEntitiesData(list, iccType, FieldUnitBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserFieldunit");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Scorpio
        /// <summary>
        /// Scorpio, Piccolo XR and IRRInet master/slave layers are all gated by the single
        /// Map_Hardware flag, so one user setting shows or hides all three.
        /// </summary>
        public virtual async Task<ActionResult> GetUserScorpios(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserScorpio");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_Hardware)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.Scorpio;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            ScorpioSAL service = new ScorpioSAL();
            List<Scorpio> list;

            // The domain query passes false, true, and the field unit query adds a trailing false;
            // the Piccolo and IRRInet actions use the same argument pattern.
            if (domainId > 0)
                list = await service.GetByDomainId(domainId, false, true);
            else
                list = await service.GetByFieldUnitId(fieldUnitId, false, true, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.Scorpio, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            realTimeData.FillEntitiesData(list, iccType, ScorpioBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserScorpio");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Piccolo XR

        /// <summary>
        /// Same sequence as the Scorpio action, using PiccoloSAL and PiccoloBL, with rows typed as
        /// IccEntityType.PiccoloXR.
        /// </summary>
        public virtual async Task<ActionResult> GetUserPiccoloXRs(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserPiccoloXR");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_Hardware)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.PiccoloXR;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            PiccoloSAL service = new PiccoloSAL();
            List<Piccolo> list;

            if (domainId > 0)
                list = await service.GetByDomainId(domainId, false, true);
            else
                list = await service.GetByFieldUnitId(fieldUnitId, false, true, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.PiccoloXR, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            realTimeData.FillEntitiesData(list, iccType, PiccoloBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserPiccoloXR");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region IRRInet Master/Slave

        /// <summary>
        /// Same sequence as the other hardware actions, using IRRInetMSlaveSAL and
        /// IRRInetMSlaveBL's realtime property set.
        /// </summary>
        public virtual async Task<ActionResult> GetUserIRRInetMSlaves(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserM SLAVE");
            PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            if (!ActiveUserFilterViews.Map_Hardware)
                return GetEmptyList();

            IccEntityType iccType = IccEntityType.IRRInetMSlave;
            var defaultZoom = await this.GetDefaultZoom(UserId);

            IRRInetMSlaveSAL service = new IRRInetMSlaveSAL();
            List<IRRInetMSlave> list;

            if (domainId > 0)
                list = await service.GetByDomainId(domainId, false, true);
            else
                list = await service.GetByFieldUnitId(fieldUnitId, false, true, false);

            if (service.ErrorCode != SytarexServerErrorCodes.NoError)
                return Json(new { error = service.ErrorMessage, code = (int)service.ErrorCode }, JsonRequestBehavior.AllowGet);


            var fieldUnitsMap = await FillFieldUnitsMap(IccEntityType.IRRInetMSlave, list);
            var fList = this.UpdateList(list, iccType, defaultZoom, fieldUnitsMap);

            realTimeData.FillEntitiesData(list, iccType, IRRInetMSlaveBL.RealtimeDatabaseProperties, service.TimeStamp);
            log("Exit GetUserM SLAVE");
            return Json(new { rows = fList.ToArray() }, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
