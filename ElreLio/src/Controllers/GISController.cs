/*
 * Serves a map page and a set of JSON endpoints that return map points for each kind of field
 * element, such as analog and digital inputs and outputs, meters, sensors, virtual meters, virtual
 * analog inputs and flags. Index can sign the user in from query values, then checks
 * authentication, saves the user in the session, refreshes the shared live-data store when needed
 * and renders the map view. Each GetUser endpoint loads the session element map, checks the user
 * and a per-type filter switch, and loads the default zoom. It then fetches elements by domain or
 * field unit and resolves their field units through FillFieldUnitsMap. Finally it builds points
 * with UpdateList and writes the elements into the static RealTimeData store that every request
 * shares.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Application;
using ElreLio.Models;
using SYTAREX.Service.Interfaces;

namespace ElreLio.Controllers
{
  [Authorize]
  public partial class GISController : ElreLio.AppLogic.BaseController
  {
    /// <summary>
    /// One store is shared by every controller instance and request. It is created once in the
    /// constructor and can be replaced in Index; the endpoints read it without taking the lock.
    /// </summary>
    private static RealTimeData realTimeData;
    /// <summary>
    /// Guards creating and swapping realTimeData, so concurrent requests can't each start their own
    /// store.
    /// </summary>
    private static readonly object realTimeDataLock = new object();
    public GISController() 
    {
      // A new controller is built per request, so this check runs often. Doing the null test
      // inside the lock makes sure only the first caller creates and starts the store.
      lock (realTimeDataLock)
      {
        if (realTimeData == null)
        {
          realTimeData = new RealTimeData();
          realTimeData.Start();
        }
      }
    }

    /// <summary>
    /// Keyed by entity type, then by element id. It stays null until PrepeareSession runs, and
    /// after that it points at the same dictionary object that is held in the session.
    /// </summary>
    private Dictionary<IccEntityType, Dictionary<int, bool>> elementsMap;

    /** Prepeare session variable:
     * GIS_Elements : this session variable is used to keep the items that was send to the control to drow it on the screen.
     * This must be done in each controller method that draw elements on the screen.
     */
    private void PrepeareSession()
    {
      // The `as` cast gives null when the key is missing or holds another type. In both cases a
      // new dictionary is created and stored, and later requests in the same session reuse it.
      elementsMap = Session["GIS_Elements"] as Dictionary<IccEntityType, Dictionary<int, bool>>;
      if (elementsMap == null)
      {
        elementsMap = new Dictionary<IccEntityType, Dictionary<int, bool>>();
        Session["GIS_Elements"] = elementsMap;
      }
    }

    /// <summary>Fill GIS map with the domains</summary>
    [AllowAnonymous]
    public virtual async Task<ActionResult> Index(int fieldUnitId = 0, int domainId = 0, string name = null, string password = null, int secondCode = 0, bool allowNavigate = true)
    {
      // A non-empty name asks for an inline sign-in before the normal checks. Because of
      // AllowAnonymous, this action can be reached without an existing login.
      if (!String.IsNullOrEmpty(name))
      {
        // If the license check fails, any forms sign-in is cleared and the user is sent to the
        // home page before credentials are even checked.
        if (! await CheckSystemLicense())
        {
          System.Web.Security.FormsAuthentication.SignOut();
          return RedirectToAction("Index", "Home");
        }

        // Surrounding spaces are removed before the name is passed to Login.
        name = name.Trim();
        // The numeric second code is sent as text, so the default 0 becomes "0".
        SeldeLia.AppLogic.CustomIdentity identity = await SeldeLia.AppLogic.CustomPrincipal.Login(name, password, secondCode.ToString(), true, HttpsOnly);
        if (identity == null || !identity.IsAuthenticated)
        {
          return RedirectToAction("Index", "Home");
        }
      }

      // The cache is prepared before LoginUser runs, on both the inline sign-in path and the plain
      // path.
      await ElreLio.AppLogic.ElreLioUtils.PrepareCacheData();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      // The authenticated user is kept in the session for later requests.
      Session["CurrentUser"] = CurrentUser;

      Project project = ProjectBL.GetProject();
      // The shared live-data store is rebuilt when its timestamp is newer than the project's
      // timestamp. The new instance is started and put in place before the old one is disposed,
      // so other requests never find the store null.
      lock (realTimeDataLock)
      {
        if (realTimeData != null && realTimeData.TimeStamp > ProjectBL.ProjectTimeStamp)
        {
          var oldRealTimeData = realTimeData;
          var newRealTimeData = new RealTimeData();
          newRealTimeData.Start();
          realTimeData = newRealTimeData;
          oldRealTimeData.Dispose();
        }
      }
      UserSAL service = new UserSAL();
      // The user lookup is limited to 15 seconds.
      service.Timeout = new TimeSpan(0, 0, 15);

      User user = await service.Get(UserId);
      GISModel model = new GISModel(project, user);
      // The view reads this flag to decide whether navigation is allowed; it defaults to true.
      ViewBag.AllowNavigate = allowNavigate;

      return View(model);
    }

    public virtual async Task<ActionResult> GetUserAnalogInputs(int fieldUnitId = 0, int domainId = 0)
    {
      // The session map must be loaded before any points are built, so elementsMap is ready for
      // later steps.
      PrepeareSession();

      if (!await LoginUser()) { return UserNotAuthenticate(); }
      // When the user's filter hides this type, an empty list is returned and no service call is
      // made.
      if (!ActiveUserFilterViews.Map_AI) { return GetEmptyList(); }

      await ElreLio.AppLogic.ElreLioUtils.PrepareCacheData();
      IccEntityType iccType = IccEntityType.AnalogInput;
      // The default zoom for the user is fetched once and passed to UpdateList for every element.
      var defaultZoomMap = await GetDefaultZoom(UserId);

      AnalogInputSAL service = new AnalogInputSAL();
      List<AI> elements;
      // A positive domainId wins over fieldUnitId. For example, domainId 5 with fieldUnitId 3
      // queries domain 5, while domainId 0 queries field unit 3, or field unit 0 when neither is
      // given.
      if (domainId > 0) { elements = await service.GetAIsInDomain(domainId, false, true, false); }
      else { elements = await service.GetAIsInFieldUnit(fieldUnitId, false, true, false); }
      
      // On a service error, the method returns before any map or live-data work, so realTimeData
      // is not changed for this request.
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      // Field units are resolved before points are built, because UpdateList gets the id-to-unit
      // map.
      var mapFieldUnits = await FillFieldUnitsMap<AI>(IccEntityType.AnalogInput, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // The fetched elements are pushed into the shared store with the service's timestamp, after
      // the points are built.
      realTimeData.FillEntitiesData(elements, iccType, AnalogInputBL.RealtimeDatabaseProperties, service.TimeStamp);
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    /// <summary>
    /// Builds a map from field unit id to FieldUnit for the given elements. It looks first in
    /// realTimeData, then loads any missing units from the service, and finally writes every
    /// resolved unit back into realTimeData. Ids that neither source returns stay in the map with a
    /// null value.
    /// </summary>
    private async Task<Dictionary<int, FieldUnit>> FillFieldUnitsMap<T>(IccEntityType iccType, List<T> elements) where T: IValidatedModel
    {
      Dictionary<int, FieldUnit> mapFieldUnits = new Dictionary<int, FieldUnit>();
      foreach (var item in elements)
      {
        // A null field unit id becomes key 0, so all elements without a unit share one entry. For
        // example, element unit ids 4, 4 and null give keys 4 and 0.
        int? fieldUnitId = FieldUnitBL.GetFieldUnitId(iccType, item);
        if (!mapFieldUnits.ContainsKey(fieldUnitId.GetValueOrDefault()))
        {
          mapFieldUnits.Add(fieldUnitId.GetValueOrDefault(), null);
        }
      }

      // Units come from memory first. The ContainsKey check skips any returned unit whose id was
      // not asked for.
      foreach (var item in realTimeData.GetFieldUnits(mapFieldUnits.Keys.ToList()))
      {
        if (mapFieldUnits.ContainsKey(item.Id))
        {
          mapFieldUnits[item.Id] = item;
        }
      }

      // Keys whose value is still null after the in-memory lookup are the ones to fetch from the
      // service.
      List<int> fieldUnitsIdToLoad = new List<int>();
      foreach (int fieldUnitId in mapFieldUnits.Keys)
      {
        if (mapFieldUnits[fieldUnitId] == null)
        {
          fieldUnitsIdToLoad.Add(fieldUnitId);
        }
      }

      // The store's own timestamp is used unless units are loaded below, in which case the
      // service's timestamp replaces it.
      long timeStamp = realTimeData.TimeStamp;
      if (fieldUnitsIdToLoad.Count > 0) //there are field units not in memeory
      {
        var fuSal = new FieldUnitSAL();
        // Units the service does not return keep their null value in the map.
        var list = await fuSal.GetByIds(fieldUnitsIdToLoad, false, false);
        foreach(var item in list)
        {
          mapFieldUnits[item.Id] = item;
        }
        timeStamp = fuSal.TimeStamp;
      }

      // Null entries are left out, so only resolved units are written to the store.
      List<FieldUnit> listFieldUnits = new List<FieldUnit>();
      foreach (var item in mapFieldUnits.Values)
      {
        if (item != null) listFieldUnits.Add(item);
      }
      // All resolved units are written back, including those that came from memory, using the
      // timestamp chosen above.
      realTimeData.FillEntitiesData(listFieldUnits, IccEntityType.FieldUnit, FieldUnitBL.RealtimeDatabaseProperties, timeStamp);

      return mapFieldUnits;
    }

    public virtual async Task<ActionResult> GetUserAnalogOutputs(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserAnalogOutputs");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_AO) { return GetEmptyList(); }
      IccEntityType iccType = IccEntityType.AnalogOutput;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      AnalogOutputSAL service = new AnalogOutputSAL();
      List<AO> elements;
      // Same by-domain or by-field-unit choice as the analog inputs, using the analog output
      // service calls.
      if (domainId > 0) { elements = await service.GetAOsInDomain(domainId, true, false); }
      else { elements = await service.GetAOsInFieldUnit(fieldUnitId, true, false); }
      // On error, the message and code are returned as JSON and the live store is left as it was.
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap<AO>(IccEntityType.AnalogOutput, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // Analog outputs are stored with the analog output property set and this service's
      // timestamp.
      realTimeData.FillEntitiesData(elements, iccType, AnalogOutputBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserAnalogOutputs");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserDigitalInputs(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserDigitalInputs");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_DI) { return GetEmptyList(); }

      IccEntityType iccType = IccEntityType.DigitalInput;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      DigitalInputSAL service = new DigitalInputSAL();
      List<DI> elements;
      // Digital inputs are fetched with IccEntityType.None and two null arguments, in both the
      // domain and the field unit branch.
      if (domainId > 0) { elements = await service.GetDIsInDomainAsync(domainId, IccEntityType.None, null, null); }
      else { elements = await service.GetDIsInFieldUnitAsync(fieldUnitId, IccEntityType.None, null, null); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      // The generic type is inferred from the DI list here.
      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.DigitalInput, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      realTimeData.FillEntitiesData(elements, iccType, DigitalInputBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserDigitalInputs");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserDigitalOutputs(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserDigitalOutputs");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_DO) { return GetEmptyList(); }
      IccEntityType iccType = IccEntityType.DigitalOutput;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      DOValveSAL service = new DOValveSAL();
      List<DOValve> elements;
      // Digital output points come from the valve service, and its elements are typed as DOValve.
      if (domainId > 0) { elements = await service.GetInDomain(domainId, false, true, false); }
      else { elements = await service.GetByFieldUnitId(fieldUnitId, false, true, false); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.DigitalOutput, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // Stored under IccEntityType.DigitalOutput with the digital output property set, even though
      // the elements are DOValve objects.
      realTimeData.FillEntitiesData(elements, iccType, DigitalOutputBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserDigitalOutputs");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    private void log(string message)
    {
    }

    public virtual async Task<ActionResult> GetUserMeters(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserMeters");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_Meter) { return GetEmptyList(); }
      // Meters are handled under IccEntityType.MeterDI, and the same type is passed to
      // FillFieldUnitsMap below.
      IccEntityType iccType = IccEntityType.MeterDI;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      MeterDI_SAL service = new MeterDI_SAL();
      List<MeterDI> elements;
      if (domainId > 0) { elements = await service.GetMeterDIsInDomain(domainId, false, true, false); }
      else { elements = await service.GetMeterDIsInFieldUnit(fieldUnitId, false, true, false, false); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.MeterDI, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // Meter elements are stored with MeterBL's property set.
      realTimeData.FillEntitiesData(elements, iccType, MeterBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserMeters");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserSensors(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserSensors");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_Sensor) { return GetEmptyList(); }
      // Sensors use IccEntityType.SensorDI for the points, the field unit lookup and the live
      // store.
      IccEntityType iccType = IccEntityType.SensorDI;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      SensorDI_SAL service = new SensorDI_SAL();
      List<SensorDI> elements;
      if (domainId > 0) { elements = await service.GetSensorDIsInDomain(domainId, true, false); }
      else { elements = await service.GetSensorDIsInFieldUnit(fieldUnitId, true, false, false); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.SensorDI, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      realTimeData.FillEntitiesData(elements, iccType, SensorBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserSensors");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserVirtualMeters(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserVirtualMeters");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_VirtualMeter) { return GetEmptyList(); }
      // Virtual meters depend on their own filter switch, Map_VirtualMeter, which is separate from
      // the meter switch.
      IccEntityType iccType = IccEntityType.VirtualMeter;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      VirtualMeterSAL service = new VirtualMeterSAL();
      List<VirtualMeter> elements;
      if (domainId > 0) { elements = await service.GetVirtualMetersInDomain(domainId, false, true, false); }
      else { elements = await service.GetVirtualMetersInFieldUnit(fieldUnitId, false, true, false, false); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.VirtualMeter, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // Virtual meters are stored with VirtualMeterBL's property set.
      realTimeData.FillEntitiesData(elements, iccType, VirtualMeterBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserVirtualMeters");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserVirtualAIs(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserVirtualAIs");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_VirtualAI) { return GetEmptyList(); }
      // Virtual analog inputs have their own entity type and filter switch, apart from plain
      // analog inputs.
      IccEntityType iccType = IccEntityType.VirtualAI;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      VirtualAI_SAL service = new VirtualAI_SAL();
      List<VirtualAI> elements;
      if (domainId > 0) { elements = await service.GetVirtualAIsInDomain(domainId, true, false); }
      else { elements = await service.GetVirtualAIsInFieldUnit(fieldUnitId, true, false); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.VirtualAI, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // The property set here comes from VirtualAnalogInputBL.
      realTimeData.FillEntitiesData(elements, iccType, VirtualAnalogInputBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserVirtualAIs");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserExternalFlags(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserExternalFlags");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_ExtFlag) { return GetEmptyList(); }
      // External flags are controlled by the Map_ExtFlag switch.
      IccEntityType iccType = IccEntityType.ExternalFlag;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      ExternalFlagSAL service = new ExternalFlagSAL();
      List<ExternalFlag> elements;
      // External flag queries take a single flag after the id, unlike the other flag service calls
      // here.
      if (domainId > 0) { elements = await service.GetByDomain(domainId, true); }
      else { elements = await service.GetByFieldUnitId(fieldUnitId, true); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet); 
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.ExternalFlag, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      realTimeData.FillEntitiesData(elements, iccType, ExternalFlagBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserExternalFlags");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }

    public virtual async Task<ActionResult> GetUserInternalFlags(int fieldUnitId = 0, int domainId = 0)
    {
      log("GetUserInternalFlags");
      PrepeareSession();
      if (!await LoginUser()) { return UserNotAuthenticate(); }
      if (!ActiveUserFilterViews.Map_IntFlag) { return GetEmptyList(); }
      // Internal flags are shown under IccEntityType.DummyFlag and fetched through DummyFlagSAL.
      IccEntityType iccType = IccEntityType.DummyFlag;
      var defaultZoomMap = await GetDefaultZoom(UserId);

      DummyFlagSAL service = new DummyFlagSAL();
      List<DummyFlag> elements;
      if (domainId > 0) { elements = await service.GetByDomain(domainId, true, false); }
      else { elements = await service.GetByFieldUnitId(fieldUnitId, true, false); }
      if (service.ErrorCode != SytarexServerErrorCodes.NoError)
      {
        return Json(new { error = service.ErrorMessage, errorCode = service.ErrorCode }, JsonRequestBehavior.AllowGet);
      }

      var mapFieldUnits = await FillFieldUnitsMap(IccEntityType.DummyFlag, elements);

      var points = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);
      // Internal flags are stored with DummyFlagBL's property set and the timestamp from
      // DummyFlagSAL.
      realTimeData.FillEntitiesData(elements, iccType, DummyFlagBL.RealtimeDatabaseProperties, service.TimeStamp);

      log("Exit GetUserInternalFlags");
      return Json(new { points = points.ToArray() }, JsonRequestBehavior.AllowGet);
    }
  }
}
