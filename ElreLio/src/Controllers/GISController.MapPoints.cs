/*
 * Serves map markers and their later updates for the GIS view. GetUserPIUs loads PIUs for a domain
 * or field unit and passes them to UpdateList, which builds full map entries through
 * GetRealTimeData and rebuilds elementsMap, the per-type set of tracked ids. GetUserChanges
 * depends on that shared elementsMap: realTimeData reports which tracked elements changed since a
 * timestamp, and each one is rebuilt as a lighter runtime entry. GetFieldUnit finds an element's
 * owning field unit for image selection. GetDefaultZoom merges project and user zoom settings and
 * caches them per user.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using ElreLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Common;
using System.Xml.Serialization;
using System.Text;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces;

namespace ElreLio.Controllers
{
    public partial class GISController : BaseController
    {
        /// <summary>
        /// domainId takes precedence when above 0; otherwise fieldUnitId is used, even when it is
        /// 0. The JSON holds an Elements array, or Error and Bug when the service fails.
        /// </summary>
        public virtual async Task<ActionResult> GetUserPIUs(int fieldUnitId = 0, int domainId = 0)
        {
            log("GetUserPIU");
            PrepeareSession();

            if (!await LoginUser())
            {
                return UserNotAuthenticate();
            }

            // When the user's active filter view hides hardware on the map, an empty list is
            // returned instead of an error.
            if (!ActiveUserFilterViews.Map_Hardware)
            {
                return GetEmptyList();
            }

            IccEntityType iccType = IccEntityType.PIU;
            // Zoom settings are loaded first so that UpdateList can fill Zoom for elements that
            // have no zoom of their own; GetDefaultZoom may answer from its 30-second per-user
            // cache.
            var defaultZoomMap = await GetDefaultZoom(UserId);

            //get elements by field unit or domain
            var piu_Service = new PiuSAL();
            List<PIU> elements;
            // With domainId 5 and fieldUnitId 9, the PIUs are loaded for domain 5 and fieldUnitId
            // is ignored. Both calls pass the same three flags.
            if (domainId > 0) {
                elements = await piu_Service.GetByDomainId(domainId, false, true, false);
            } else {
                elements = await piu_Service.GetByFieldUnitId(fieldUnitId, false, true, false);
            }

            // The service signals failure through ErrorCode rather than an exception, so it must
            // be checked before elements is used. The response carries the message as Error and
            // the numeric code as Bug.
            if (piu_Service.ErrorCode != SytarexServerErrorCodes.NoError)
            {
                return Json(new { Error = piu_Service.ErrorMessage, Bug = (int)piu_Service.ErrorCode }, JsonRequestBehavior.AllowGet);
            }

            // The field units are keyed by their id; GetFieldUnit looks each element's FieldUnitId
            // up in this dictionary.
            var mapFieldUnits = await FillFieldUnitsMap(iccType, elements);
            // Besides returning the entries, UpdateList replaces elementsMap[PIU] with the ids of
            // these elements, which GetUserChanges later polls.
            var list = UpdateList(elements, iccType, defaultZoomMap, mapFieldUnits);

            // fill realtime data for these elements
            realTimeData.FillEntitiesData(elements, iccType, PIUBL.RealtimeDatabaseProperties, piu_Service.TimeStamp);

            log("Exit GetUserPIU");

            return Json(new { Elements = list.ToArray() }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Builds full GISElement entries (name, position, zoom, image, text) for the positioned
        /// elements and resets the tracked id set for iccType. An element with Latitude null but
        /// Longitude 5 passes the check below and its id is recorded, yet GetRealTimeData returns
        /// null for it, so it is left out of list.
        /// </summary>
        private List<object> UpdateList<T>(List<T> elements, IccEntityType iccType, Dictionary<IccEntityType, double> defaultZoomMap, Dictionary<int, FieldUnit> mapFieldUnits, CommonSAL service = null) where T : IGISElement, IElement, IValidatedModel {
            var modifiedElementIds = new List<int>();
            var list = new List<object>();
            foreach (var e in elements) {
                // Ignore this element if no GIS information
                if ((e.Longitude ?? 0) == 0 && (e.Latitude ?? 0) == 0) {
                    continue;
                }

                // Add Id to the Dictionary
                modifiedElementIds.Add(e.GetId());

                // Get the element's field unit
                FieldUnit fu = null;
                // When mapFieldUnits is null, fu stays null and the image is chosen without a
                // field unit.
                if (mapFieldUnits != null) {
                    fu = GetFieldUnit<T>(iccType, e, mapFieldUnits);
                }

                // add element information and realtime data
                var mapEntry = GetRealTimeData(iccType, e, fu, true, defaultZoomMap, service);
                if (mapEntry != null) {
                    list.Add(mapEntry);
                }
            }

            // The set for this type is replaced rather than merged, so ids tracked by an earlier
            // call for the same type are dropped.
            if (!elementsMap.ContainsKey(iccType)) {
                elementsMap.Add(iccType, new Dictionary<int, bool>());
            } else {
                elementsMap[iccType] = new Dictionary<int, bool>();
            }

            foreach (var id in modifiedElementIds) {
                // Dictionary.Add throws ArgumentException if the same id appears twice in
                // elements.
                elementsMap[iccType].Add(id, true);
            }

            return list;
        }

        /// <summary>
        /// Casts e to the concrete class that matches iccType and reads its field unit id. The
        /// as-cast yields null when e is of another class. IrrigationProgram, and any type not
        /// listed, leaves fuid null. A null id is looked up as key 0, so a field unit stored under
        /// 0 would be returned for such elements.
        /// </summary>
        private FieldUnit GetFieldUnit<T>(IccEntityType iccType, T e, Dictionary<int, FieldUnit> mapFieldUnits) where T : IValidatedModel {
            if(e == null) {
                return null;
            }

            int? fuid = null;
            switch (iccType) {
                case IccEntityType.AnalogInput:
                    fuid = (e as AI)?.FieldUnitId;
                    break;
                case IccEntityType.AnalogOutput:
                    fuid = (e as AO)?.FieldUnitId;
                    break;
                case IccEntityType.DigitalInput:
                    fuid = (e as DI)?.FieldUnitId;
                    break;
                case IccEntityType.DigitalOutput:
                    fuid = (e as DOValve)?.FieldUnitId;
                    break;
                case IccEntityType.ExternalFlag:
                    fuid = (e as ExternalFlag)?.FieldUnitId;
                    break;
                case IccEntityType.DummyFlag:
                    fuid = (e as DummyFlag)?.FieldUnitId;
                    break;
                case IccEntityType.LogicFlag:
                    fuid = (e as LogicFlag)?.FieldUnitId;
                    break;
                case IccEntityType.MeterDI:
                    fuid = (e as MeterDI)?.FieldUnitId;
                    break;
                case IccEntityType.SensorDI:
                    fuid = (e as SensorDI)?.FieldUnitId;
                    break;
                case IccEntityType.VirtualAI:
                    fuid = (e as VirtualAI)?.FieldUnitId;
                    break;
                case IccEntityType.VirtualMeter:
                    fuid = (e as VirtualMeter)?.FieldUnitId;
                    break;
                case IccEntityType.MainLine:
                    fuid = (e as MainLine)?.FieldUnitId;
                    break;
                case IccEntityType.FertFarm:
                    fuid = (e as FertFarm)?.FieldUnitID;
                    break;
                case IccEntityType.FertPump:
                    fuid = (e as FertPump)?.FieldUnitID;
                    break;
                case IccEntityType.FertTank:
                    fuid = (e as FertTank)?.FieldUnitID;
                    break;
                case IccEntityType.FilterProgram:
                    fuid = (e as FilterProgram)?.FieldUnitID;
                    break;
                case IccEntityType.Scorpio:
                    fuid = (e as Scorpio)?.FieldUnitId;
                    break;
                case IccEntityType.PiccoloXR:
                    fuid = (e as Piccolo)?.FieldUnitId;
                    break;
                case IccEntityType.PIU:
                    fuid = (e as PIU)?.FieldUnitId;
                    break;
                case IccEntityType.IRRInetMSlave:
                    fuid = (e as IRRInetMSlave)?.FieldUnitId;
                    break;
                case IccEntityType.IrrigationProgram:
                    break;
            }

            // Example: for a DigitalInput whose FieldUnitId is 12, this returns mapFieldUnits[12]
            // if present, otherwise null.
            if (mapFieldUnits.ContainsKey(fuid ?? 0)) {
                return mapFieldUnits[fuid ?? 0];
            } else {
                return null;
            }
        }

        /// <summary>
        /// Polling counterpart of the list requests. It returns runtime entries for tracked
        /// elements that changed after the timestamp, together with the timestamp the client should
        /// send next.
        /// </summary>
        public virtual ActionResult GetUserChanges(long minimumTimeStamp)
        {
            PrepeareSession();
            
            // With no tracked ids there is nothing to compare against, so an error object with Bug
            // -1 is returned.
            if (this.elementsMap == null)
            {
                return Json(new { Error = SytarexDictionary.Reports_NoDataInRange, Bug = -1 }, JsonRequestBehavior.AllowGet);
            }

            var list = new List<object>();

            var minTimeStamp = 0L;
            // Passing 0 resumes from the long stored in Session "GIS_LastTimeStamp". If none is
            // stored, the value stays 0. A non-zero argument is used as given.
            if (minimumTimeStamp == 0 && Session["GIS_LastTimeStamp"] is long tslong)
            {
                minTimeStamp = tslong;
            }
            else
            {
                minTimeStamp = minimumTimeStamp;
            }

            // This starting value is always overwritten, because GetChangedElements must assign
            // its out parameter.
            var newTimeStamp = minTimeStamp;
            var dict = realTimeData.GetChangedElements(this.elementsMap, minTimeStamp, out newTimeStamp, out var mapFieldUnits);

            foreach (var iccElementType in dict.Keys)
            {
                foreach (var element in dict[iccElementType])
                {
                    // The field units here come from GetChangedElements. An element that is not
                    // IValidatedModel reaches GetFieldUnit as null and gets no field unit.
                    var fu = GetFieldUnit(iccElementType, element as IValidatedModel, mapFieldUnits);

                    // includePresetData is false, so only id, type, image and text are sent. A
                    // changed element without a position yields null, and that null is still added
                    // to list.
                    var mapEntry = GetRealTimeData(iccElementType, element, fu);
                    list.Add(mapEntry);
                }
            }

            // Sending TimeStamp back on the next call limits the reply to later changes.
            return Json(new { TimeStamp = newTimeStamp, Elements = list.ToArray() }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Builds one map entry for element e of type k. With includePresetData it returns a
        /// GISElement that also carries name, description, coordinates and zoom; otherwise it
        /// returns a GISElementRuntimeData. Both hold id, numeric type, image and text. It returns
        /// null for an IGISElement with a missing or 0,0 position. Types with no measured value
        /// keep an empty Text.
        /// </summary>
        private object GetRealTimeData(IccEntityType k, object e, FieldUnit fu, bool includePresetData = false, Dictionary<IccEntityType, double> defaultZoomMap = null, CommonSAL service = null)
        {
            GISElement devInfo = null;
            GISElementRuntimeData dev = null;
            if (includePresetData)
            {
                devInfo = new GISElement();
            }
            else
            {
                dev = new GISElementRuntimeData();
            }

            // An object that does not implement these interfaces gives nulls here. Id then stays
            // 0, the position check is skipped and no name or position is set.
            IElement iElement = e as IElement;
            IGISElement iGISElement = e as IGISElement;
            IValidatedModel iValidatedModel = e as IValidatedModel;

            var id = 0;
            if (iGISElement != null)
            {
                // skip elements without a GIS position
                if (iGISElement.Latitude == null || iGISElement.Longitude == null || (iGISElement.Latitude == 0 && iGISElement.Longitude == 0))
                {
                    return null;
                }

                if(iValidatedModel != null)
                {
                    id = iValidatedModel.GetId();
                }
                if (includePresetData && iElement != null)
                {
                    devInfo.Name = iElement.Name ?? string.Empty;
                    devInfo.Description = iElement.Description ?? string.Empty;
                    // Both coordinates are already known non-null because of the check above, so
                    // the ?? 0 never applies here.
                    devInfo.Latitude = iGISElement.Latitude ?? 0;
                    devInfo.Longitude = iGISElement.Longitude ?? 0;
                    // A null element zoom falls back to defaultZoomMap[k], or to GIS_BL's built-in
                    // default when the map holds no entry for this type.
                    devInfo.Zoom = iGISElement.Zoom ?? (defaultZoomMap != null && defaultZoomMap.TryGetValue(k, out var mapZoom) ? mapZoom : GIS_BL.GetDefaultZoom(k));
                }
            }

            // The type is sent as the enum's integer value.
            var elementType = (int)k;
            var img = string.Empty;
            var text = string.Empty;
            // Each case picks an image from GIS_BL, usually taking the field unit into account.
            // Value-bearing types also format Text with the sample's decimal places (0 when there
            // is no IOSample) and the unit abbreviation. A null unit id is looked up as 0, and an
            // unknown unit gives an empty abbreviation. Types without a case keep empty image and
            // text.
            switch (k)
            {
                case IccEntityType.AnalogInput:
                    AI ai = e as AI;

                    img = GIS_BL.GetAnalogInputImage(ai, fu);
                    text = Utilities.GetFormattedValue(ai.Value, ai.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(ai.Unit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.AnalogOutput:
                    AO ao = e as AO;

                    img = GIS_BL.GetAnalogOutputImage(ao, fu);
                    text = Utilities.GetFormattedValue(ao.Value, ao.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(ao.Unit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.DigitalInput:
                    img = GIS_BL.GetDigitalInputImage(e as DI, fu);
                    break;
                case IccEntityType.DigitalOutput:
                    img = GIS_BL.GetDigitalOutputImage(e as DOValve, fu);
                    break;
                case IccEntityType.ExternalFlag:
                    img = GIS_BL.GetExternalFlagImage(e as ExternalFlag, fu);
                    break;
                case IccEntityType.DummyFlag:
                    img = GIS_BL.GetInternalFlagImage(e as DummyFlag, fu);
                    break;
                case IccEntityType.LogicFlag:
                    img = GIS_BL.GetLogicFlagImage(e as LogicFlag, fu);
                    break;
                case IccEntityType.MeterDI:
                    MeterDI meter = e as MeterDI;

                    img = GIS_BL.GetMeterImage(meter, fu);
                    // Flow is converted from litres per second into the meter's own FlowUnit
                    // before formatting, so the displayed number matches the abbreviation that
                    // follows it.
                    text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, CacheData.Cache.GetUnit(meter.FlowUnit ?? 0), meter.Flow), meter.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(meter.FlowUnit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.VirtualMeter:
                    VirtualMeter vmeter = e as VirtualMeter;

                    img = GIS_BL.GetVirtualMeterImage(vmeter, fu);
                    text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, CacheData.Cache.GetUnit(vmeter.FlowUnit ?? 0), vmeter.Flow), vmeter.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(vmeter.FlowUnit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.SensorDI:
                    SensorDI sensor = e as SensorDI;

                    img = GIS_BL.GetSensorImage(sensor, fu);
                    text = Utilities.GetFormattedValue(sensor.Value, sensor.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(sensor.Unit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.VirtualAI:
                    VirtualAI vai = e as VirtualAI;

                    img = GIS_BL.GetVirtualAIImage(vai, fu);
                    text = Utilities.GetFormattedValue(vai.Value, vai.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(vai.Unit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.FieldUnit:
                    img = GIS_BL.GetFieldUnitImage(e as FieldUnit);
                    break;
                case IccEntityType.Scorpio:
                    img = GIS_BL.GetVelvetroImage(e as Scorpio, fu);
                    break;
                case IccEntityType.PiccoloXR:
                    img = GIS_BL.GetPiccoloXRImage(e as Piccolo, fu);
                    break;
                case IccEntityType.IRRInetMSlave:
                    img = GIS_BL.GetIRRInetMSlaveImage(e as IRRInetMSlave, fu);
                    break;
                case IccEntityType.PIU:
                    img = GIS_BL.GetPIUImage(e as PIU, fu);
                    break;
                case IccEntityType.FertFarm:
                    img = GIS_BL.GetFertFarmImage(e as FertFarm, fu);
                    break;
                case IccEntityType.FertPump:
                    FertPump fp = e as FertPump;

                    img = GIS_BL.GetFertPumpImage(fp, fu);

                    // A fert pump shows the flow of its linked meter only when MeterID is positive
                    // and MeterType is MeterDI. With a FertPumpSAL, the first Meter_Lookup item
                    // with that id is used. Otherwise the meter comes from realTimeData. If no
                    // meter is found, Text stays empty.
                    if(fp.MeterID > 0 && fp.MeterType == (int)IccEntityType.MeterDI)
                    {
                        if(service is FertPumpSAL fpSal)
                        {
                            foreach (var item in fpSal.Meter_Lookup)
                            {
                                if(item.Id == fp.MeterID)
                                {
                                    var unit = CacheData.Cache.GetUnit(item.FlowUnit);
                                    text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, unit, item.Flow), item.DecimalPlaces, unit?.Abbreviation ?? string.Empty);
                                    break;
                                }
                            }
                        }
                        else if(realTimeData != null)
                        {
                            if (realTimeData.GetElement(IccEntityType.MeterDI, fp.MeterID) is MeterDI meterDi)
                            {
                                text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, CacheData.Cache.GetUnit(meterDi.FlowUnit ?? 0), meterDi.Flow), meterDi.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(meterDi.FlowUnit ?? 0)?.Abbreviation ?? string.Empty);
                            }
                        }
                    }
                    break;
                case IccEntityType.FertTank:
                    FertTank ft = e as FertTank;

                    img = GIS_BL.GetFertTankImage(ft, fu);
                    // The tank quantity, stored in litres, is shown in the project's
                    // FertQuantityUnit with FertVolumeDecimalPlaces decimals. It falls back to
                    // litres and 1 decimal when the project or these settings are null.
                    var ftUnit = CacheData.Cache.GetUnit(ProjectBL.GetProject()?.FertQuantityUnit ?? (int)Unit.Units.Liter);
                    var decimals = ProjectBL.GetProject()?.FertVolumeDecimalPlaces ?? 1;
                    text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, ftUnit, ft.CurrQuantity), decimals, ftUnit?.Abbreviation ?? string.Empty);
                    break;
                case IccEntityType.FilterProgram:
                    FilterProgram filterProgram = e as FilterProgram;

                    img = GIS_BL.GetFilterProgramImage(filterProgram, fu);
                    // The time left until the next flush takes precedence. Example: an interval of
                    // 0 with 120 flushing left formats 120. When both are 0 or less, Text stays
                    // empty.
                    if (filterProgram.RemainingIntervalBetweenFlushes > 0)
                    {
                        text = Utilities.GetFormattedTimeDuration(filterProgram.RemainingIntervalBetweenFlushes);
                    }
                    else if (filterProgram.RemainingFlushingTime > 0)
                    {
                        text = Utilities.GetFormattedTimeDuration(filterProgram.RemainingFlushingTime);
                    }
                    break;
                case IccEntityType.MainLine:
                    MainLine mainLine = e as MainLine;

                    img = GIS_BL.GetMainLineImage(mainLine, fu);

                    MeterLookupData meterData = null;
                    // With a MainLineSAL, the linked meter is looked up in Meter_Lookup or
                    // VirtualMeter_Lookup according to MeterType, and the first matching id wins.
                    // Any other MeterType leaves meterData null. Without such a service,
                    // realTimeData supplies the meter, but only for a positive MeterID.
                    if (service is MainLineSAL mainLineSAL) {
                        if (mainLine.MeterID > 0 && mainLine.MeterType == (int)IccEntityType.MeterDI) {
                            foreach (var item in mainLineSAL.Meter_Lookup) {
                                if (item.Id == mainLine.MeterID) {
                                    meterData = item;
                                    break;
                                }
                            }
                        } else if (mainLine.MeterID > 0 && mainLine.MeterType == (int)IccEntityType.VirtualMeter) {
                            foreach (var item in mainLineSAL.VirtualMeter_Lookup) {
                                if (item.Id == mainLine.MeterID) {
                                    meterData = item;
                                    break;
                                }
                            }
                        }

                        if (meterData != null) {
                            var unit = CacheData.Cache.GetUnit(meterData.FlowUnit);
                            text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, unit, meterData.Flow), meterData.DecimalPlaces, unit?.Abbreviation ?? string.Empty);
                        }

                    } else if (realTimeData != null && mainLine.MeterID > 0) {
                        if (mainLine.MeterType == (int)IccEntityType.MeterDI) {
                            if (realTimeData.GetElement(IccEntityType.MeterDI, mainLine.MeterID) is MeterDI meterDi) {
                                text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, CacheData.Cache.GetUnit(meterDi.FlowUnit ?? 0), meterDi.Flow), meterDi.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(meterDi.FlowUnit ?? 0)?.Abbreviation ?? string.Empty);
                            }
                        } else if (mainLine.MeterType == (int)IccEntityType.VirtualMeter) {
                            if (realTimeData.GetElement(IccEntityType.VirtualMeter, mainLine.MeterID) is VirtualMeter virtualMeter) {
                                text = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.LiterPerSecond, CacheData.Cache.GetUnit(virtualMeter.FlowUnit ?? 0), virtualMeter.Flow), virtualMeter.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(virtualMeter.FlowUnit ?? 0)?.Abbreviation ?? string.Empty);
                            }
                        }
                    }
                    break;
                // A digital calculated value only gets an image, while the analog case below also
                // formats its value.
                case IccEntityType.CalcValueDigital:
                    img = GIS_BL.GetCalcValueImage(e as CalcValue);
                    break;
                case IccEntityType.CalcValueAnalog:
                    CalcValue level = e as CalcValue;

                    img = GIS_BL.GetCalcValueImage(level);
                    text = Utilities.GetFormattedValue(level.Value, level.IOSample?.DecimalPlaces ?? 0, CacheData.Cache.GetUnit(level.Unit ?? 0)?.Abbreviation ?? string.Empty);
                    break;
            }

            // The shared results go into whichever object was created at the top, so the two
            // branches must stay paired with that choice.
            if (includePresetData)
            {
                devInfo.Id = id;
                devInfo.ElementType = elementType;
                devInfo.Image = img;
                devInfo.Text = text;
                return devInfo;
            }
            else
            {
                dev.Id = id;
                dev.ElementType = elementType;
                dev.Image = img;
                dev.Text = text;
                return dev;
            }
        }

        /// <summary>
        /// Loads the farm with SpecialUserId set to the current user, which the service reads. It
        /// returns null when no farm is found; otherwise the overload below builds the model from
        /// the same service, whose FertPumps it reads.
        /// </summary>
        private async Task<FertFarmModel> GetModel(int id)
        {
            var service = new FertFarm_SAL();
            service.SpecialUserId = UserId;
            var element = await service.Get(id, false);
            if (element == null)
            {
                return null;
            }

            return this.GetModel(element, service);
        }

        /// <summary>
        /// Returns null for a null farm. Otherwise it sets InUse when any pump in service.FertPumps
        /// belongs to this farm and has the InUse status bit set.
        /// </summary>
        private FertFarmModel GetModel(FertFarm ff, FertFarm_SAL service)
        {
            if (ff == null) {
                return null;
            }

            var model = new FertFarmModel(ff, UtcOffset);

            foreach (var pump in service.FertPumps)
            {
                // let user edit/remove only if not in use
                if (pump.FertFarmID == ff.Id && (pump.Status & (int)FertPump.FertPumpStatuses.InUse) != 0)
                {
                    model.InUse = true;
                }
            }

            return model;
        }

        /// <summary>
        /// A user's merged map is reused when it was stored less than 30 seconds ago. Math.Abs also
        /// treats a stored time up to 30 seconds in the future as fresh. Otherwise project settings
        /// from user 0 are read first, and the user's own non-null zooms override them. Example:
        /// project MeterDI 14 with user MeterDI 16 gives 16; if the user's zoom is null, 14
        /// remains.
        /// </summary>
        private async Task<Dictionary<IccEntityType, double>> GetDefaultZoom(int currentUserId) {
            // A cache hit requires entries in both defaultZoomMap and
            // lastUpdateDefaultZoomMapForUser.
            if (defaultZoomMap != null && defaultZoomMap.ContainsKey(currentUserId) && lastUpdateDefaultZoomMapForUser.ContainsKey(currentUserId)) {
                var lastUpdate = lastUpdateDefaultZoomMapForUser[currentUserId];
                var span = DateTime.Now - lastUpdate;

                if (Math.Abs(span.TotalSeconds) < 30) {
                    return defaultZoomMap[currentUserId];
                }
            }

            var gisSAL = new SYTAREX.Application.GISParams_SAL();
            // user 0 is the user for default project's parameters
            var lst = await gisSAL.GetByUser(0);
            var defaultZoom = new Dictionary<IccEntityType, double>();
            if (lst != null) {
                foreach (var p in lst) {
                    // When user 0 has several rows for one type, the first row wins. A null Zoom
                    // falls back to GIS_BL's built-in default for that type.
                    if (!defaultZoom.ContainsKey((IccEntityType)p.EntityType)) {
                        if (p.Zoom != null) {
                            defaultZoom.Add((IccEntityType)p.EntityType, p.Zoom.GetValueOrDefault());
                        } else {
                            defaultZoom.Add((IccEntityType)p.EntityType, GIS_BL.GetDefaultZoom((IccEntityType)p.EntityType));
                        }
                    }
                }
            }

            lst = await gisSAL.GetByUser(currentUserId);
            if (lst != null) {
                foreach (var p in lst) {
                    // User rows with a null Zoom are ignored, so the project value stays. A user
                    // row for a type absent from the project settings is added.
                    if (p.Zoom != null) {
                        if (!defaultZoom.ContainsKey((IccEntityType)p.EntityType)) {
                            defaultZoom.Add((IccEntityType)p.EntityType, p.Zoom.GetValueOrDefault());
                        } else {
                            defaultZoom[(IccEntityType)p.EntityType] = p.Zoom.GetValueOrDefault();
                        }
                    }
                }
            }

            // The lock on defaultZoomMap keeps the map and its timestamp entry updated together
            // for this user.
            lock (defaultZoomMap) {
                if (defaultZoomMap.ContainsKey(currentUserId)) {
                    defaultZoomMap[currentUserId] = defaultZoom;
                    lastUpdateDefaultZoomMapForUser[currentUserId] = DateTime.Now;
                } else {
                    defaultZoomMap.Add(currentUserId, defaultZoom);
                    lastUpdateDefaultZoomMapForUser.Add(currentUserId, DateTime.Now);
                }
            }

            // The freshly built map is returned whether it replaced a stale entry or added a new
            // one.
            return defaultZoom;
        }
    }
}
