/*
 * Builds the model for a partial view that describes one element: its name, description, type
 * label, detail pairs, failure texts and nested sub-entries. GetElementInfo checks the login and
 * reads the name and description from the real-time data. It then switches on the entity type to a
 * Fill method, which loads the record through its service, writes into the shared ElementInfo and
 * returns the id of the owning field unit. When that id is positive, the field unit is loaded, and
 * its summary line and prefixed failures are appended. Details and failures therefore appear in
 * the order the steps run.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using FertPumpBL = SYTAREX.Application.FertPumpBL;
using FilterProgramSAL = SYTAREX.Application.FilterProgramSAL;
using Unit = SYTAREX.Domain.Unit;

#endregion
namespace ElreLio.Controllers
{
    public partial class GISController : BaseController
    {
        #region Action

        /// <summary>
        /// Returns information about element
        /// </summary>
        /// <param name="entityType">The entity type to search for</param>
        /// <param name="id">The id of the entity</param>
        /// <returns>Partial view result</returns>
        public virtual async Task<ActionResult> GetElementInfo(int entityType, int id)
        {
            // The session is prepared before the login check. If the login fails, the method
            // returns the not-authenticated result before any element data is read.
            this.PrepeareSession();
            if (!await LoginUser())
                return UserNotAuthenticate();

            var ei = new ElementInfo();
            string fieldUnitName = string.Empty;
            int fieldUnitId = 0;

            // Any integer casts to the enum without error. A value that matches no case below goes
            // through the switch untouched, so the view gets only the name and description.
            ei.EntityType = (IccEntityType)entityType;
            // Name and description come from the real-time element for every type. The switch
            // below adds only the type-specific parts on top of them.
            IElement element = realTimeData.GetElement(ei.EntityType, id);
            ei.Name = element.Name;
            ei.Description = element.Description;
            FieldUnit fu = null;

            // Each Fill method that assigns fieldUnitId returns 0 when its record is not found.
            // That makes the field-unit block after the switch skip itself.
            switch (ei.EntityType)
            {
                case IccEntityType.DigitalInput:
                    fieldUnitId = await FillDigitalInputInfo(id, ei);
                    break;
                case IccEntityType.DigitalOutput:
                    fieldUnitId = await FillDigitalOutputInfo(id, ei);
                    break;
                case IccEntityType.AnalogInput:
                    fieldUnitId = await FillAnalogInputInfo(id, ei);
                    break;
                case IccEntityType.AnalogOutput:
                    fieldUnitId = await FillAnalogOutputInfo(id, ei);
                    break;
                case IccEntityType.MeterDI:
                    fieldUnitId = await FillMeterInfo(id, ei);
                    break;
                case IccEntityType.SensorDI:
                    fieldUnitId = await FillSensorInfo(id, ei);
                    break;
                case IccEntityType.VirtualMeter:
                    fieldUnitId = await FillVirtualMeterInfo(id, ei);
                    break;
                case IccEntityType.VirtualAI:
                    fieldUnitId = await FillVirtualAIInfo(id, ei);
                    break;
                case IccEntityType.DummyFlag:
                    fieldUnitId = await FillInternalFlagInfo(id, ei);
                    break;
                case IccEntityType.ExternalFlag:
                    fieldUnitId = await FillExternalFlagInfo(id, ei);
                    break;
                case IccEntityType.LogicFlag:
                    fieldUnitId = await FillLogicFlagInfo(id, ei);
                    break;
                case IccEntityType.FertFarm:
                    fieldUnitId = await FillFertFarmInfo(id, ei);
                    break;
                case IccEntityType.FertPump:
                    fieldUnitId = await FillFertPumpInfo(id, ei);
                    break;
                case IccEntityType.FertTank:
                    fieldUnitId = await FillFertTankInfo(id, ei);
                    break;
                case IccEntityType.FilterProgram:
                    fieldUnitId = await FillFilterProgramInfo(id, ei);
                    break;
                case IccEntityType.MainLine:
                    fieldUnitId = await FillMainLineInfo(id, ei);
                    break;
                // The field-unit case leaves fieldUnitId at 0. FillFieldUnitInfo writes the unit's
                // details directly, so the owner lookup below does not run and the unit is not
                // listed a second time.
                case IccEntityType.FieldUnit:
                    await FillFieldUnitInfo(id, ei);
                    break;
                case IccEntityType.Scorpio:
                    fieldUnitId = await FillScorpioInfo(id, ei);
                    break;
                case IccEntityType.PiccoloXR:
                    fieldUnitId = await FillPiccoloXRInfo(id, ei);
                    break;
                case IccEntityType.IRRInetMSlave:
                    fieldUnitId = await FillIRRInetMSlaveInfo(id, ei);
                    break;
                case IccEntityType.PIU:
                    fieldUnitId = await FillPiuInfo(id, ei);
                    break;
                // Irrigation programs get no type-specific data here. They show only the real-time
                // name and description.
                case IccEntityType.IrrigationProgram:
                    break;
            }

            // The owning field unit is added only when the Fill method returned a positive id.
            if (string.IsNullOrEmpty(fieldUnitName) && fieldUnitId > 0)
            {
                // Get field unit info
                var iccService = new FieldUnitSAL();
                // This lookup passes false for both flags, while FillFieldUnitInfo passes true for
                // both when a field unit itself is shown.
                fu = await iccService.GetById(fieldUnitId, false, false);
                if (fu != null)
                {
                    // GetFieldUnitInfo is called with false here. Only its failures and a few of
                    // its details are taken into the element's model.
                    ElementInfo einfo = GetFieldUnitInfo(fu, false);
                    // Update collections
                    foreach (var s in einfo.Failures.ToArray())
                        ei.Failures.Add(IccDictionary.FieldUnit + ": " + s);

                    // A null type id looks up type 0. If the lookup finds nothing, the type part
                    // of the summary is left empty.
                    LookupData fuType = CacheData.Cache.GetFUTypeLookup(fu.FieldUnitTypeId.GetValueOrDefault());
                    var type = string.Empty;
                    if (fuType != null)
                        type = fuType.Name;
                    var qName = einfo.Name.Trim();
                    var qDescription = (einfo.Description ?? string.Empty).Trim();
                    // The summary reads as name, address and type, with the description added only
                    // when it is non-empty after trimming. For example, the name "FU7 ", address
                    // "12", type "T" and a blank description give "FU7, 12, T".
                    ei.Details.Add(IccDictionary.FieldUnit,
                        qName + ", " +
                        einfo.Details[IccDictionary.FieldUnitDef_Address] + ", " +
                        type + (!string.IsNullOrEmpty(qDescription) ? ", " + qDescription : string.Empty));

                    // Any type id other than 2, including a null one, removes the rack detail from
                    // the first Scorpio-tagged sub-entry. The physical-connection entry built by
                    // FillPhysicalConnection carries that tag. When no such entry exists, nothing
                    // changes.
                    if (fu.FieldUnitTypeId != 2)
                    {
                        var einfo1 =
                            ei.moreInfo.Where(m => m.EntityType == IccEntityType.Scorpio).FirstOrDefault();
                        if (einfo1 != null)
                            einfo1.Details.Remove(IccDictionary.LocalModuleDef_Rack);
                    }
                }
            }

            // The filled ElementInfo is the model of the partial view.
            return this.PartialView(ei);
        }

        #endregion

        #region Fill Methods

        /// <summary>
        /// Fill in Physical Connection info
        /// </summary>
        /// <param name="ei">Element info</param>
        /// <param name="iOModuleChannel">Channel</param>
        /// <param name="physicalConnectionType">Physical type</param>
        /// <param name="iOModuleId">I/O ID</param>
        /// <param name="preview">Connection preview text</param>
        /// <returns>Physical Connection Task</returns>
        private async Task FillPhysicalConnection(ElementInfo ei, int iOModuleChannel,
            IOPhysicalConnectionType physicalConnectionType, int iOModuleId, string preview)
        {
            // The entry is tagged Scorpio whatever the connection type. GetElementInfo relies on
            // this tag when it finds the entry to drop the rack detail.
            var pcInfo = new ElementInfo();
            pcInfo.Name = SytarexDictionary.TabPhysicalConnection;
            pcInfo.EntityType = IccEntityType.Scorpio;
            // A Modbus connection has no module to look up. Only a preview text is shown, and the
            // method returns before the module and channel details are added.
            if (physicalConnectionType == IOPhysicalConnectionType.Modbus)
            {
                // Only the second line of the preview is kept, and trimming it also removes a
                // trailing carriage return. For example, "Slave 3\n Reg 40010\r\n" gives "Reg
                // 40010". A single-line preview is stored as is, without trimming.
                var lines = preview.Split('\n');
                if (lines.Length > 1)
                {
                    pcInfo.Details.Add(IccDictionary.PhysicalConnectionPreview, lines[1].Trim());
                }
                else
                {
                    pcInfo.Details.Add(IccDictionary.PhysicalConnectionPreview, preview);
                }

                ei.moreInfo.Add(pcInfo);
                return;
            }

            // Every other connection type copies all details of the I/O module first, then adds
            // the channel number last.
            ElementInfo einfo = await GetModuleInfo(physicalConnectionType, iOModuleId);
            foreach (var k in einfo.Details.Keys)
            {
                pcInfo.Details.Add(k, einfo.Details[k]);
            }

            pcInfo.Details.Add(IccDictionary.IOConnectionDef_Channel, iOModuleChannel.ToString());
            ei.moreInfo.Add(pcInfo);
        }

        /// <summary>
        /// Returns the programs that are in an alarm status and have a digital-output valve whose
        /// output id equals the given id. Programs that are not in alarm are skipped without
        /// looking at their valves.
        /// </summary>
        private List<IrrigationProgram> GetProgramsWithAlarmForValve(List<IrrigationProgram> irrigationPrograms,
            int id)
        {
            var result = new List<IrrigationProgram>();
            foreach (IrrigationProgram p in irrigationPrograms)
            {
                if (IrrigationProgramBL.IsAlarmStatus(p.Program_Status))
                {
                    foreach (IrrigationProgramValve iv in p.IrrigationProgramValves)
                    {
                        // Digital outputs are the only output type matched against the id here, so
                        // valves of any other output type never tie a program to this element. A
                        // program is added once for each matching valve, so one program with two
                        // matching valves appears twice.
                        if (iv.OutputType == (int)IccEntityType.DigitalOutput && iv.OutputId == id)
                            result.Add(p);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads an internal (dummy) flag and shows its on/off state and its last sample time. It
        /// returns the flag's field-unit id, or 0 when the flag is not found, and in that case adds
        /// nothing.
        /// </summary>
        private async Task<int> FillInternalFlagInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new DummyFlagSAL();
            DummyFlag d = await service.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.DummyFlag;
                fieldUnitId = d.FieldUnitId;
                // The boolean status is shown as On when true and Off when false, so every flag
                // that is found gets a status detail.
                if (d.Status)
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.On);
                else
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.Off);

                // The last-sample detail appears only when a sample exists. It is formatted with
                // the session's UTC offset.
                if (d.LastSample.HasValue)
                    ei.Details.Add(IccDictionary.LastSample,
                        Utilities.GetFormattedDateTime(d.LastSample, UtcOffset));
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Same as the internal flag, but for an external flag. It gives an on/off status, an
        /// optional last sample time and the field-unit id, or 0 when the flag is not found.
        /// </summary>
        private async Task<int> FillExternalFlagInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new ExternalFlagSAL();
            ExternalFlag d = await service.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.ExternalFlag;
                fieldUnitId = d.FieldUnitId;
                if (d.Status)
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.On);
                else
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.Off);

                if (d.LastSample.HasValue)
                    ei.Details.Add(IccDictionary.LastSample,
                        Utilities.GetFormattedDateTime(d.LastSample, UtcOffset));
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Same as the other flags, but for a logic flag, and it is labelled with the logical-flag
        /// type name.
        /// </summary>
        private async Task<int> FillLogicFlagInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new LogicFlagSAL();
            LogicFlag d = await service.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.LogicalFlag;
                fieldUnitId = d.FieldUnitId;
                if (d.Status)
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.On);
                else
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.Off);

                if (d.LastSample.HasValue)
                    ei.Details.Add(IccDictionary.LastSample,
                        Utilities.GetFormattedDateTime(d.LastSample, UtcOffset));
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a virtual meter's flow, its accumulated volume and its last sample. It adds
        /// failures for irrigation programs in alarm and for an alarming owner, which is a main
        /// line or a fert pump. It returns the meter's field-unit id, or 0 when the meter is not
        /// found.
        /// </summary>
        private async Task<int> FillVirtualMeterInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new VirtualMeterSAL();
            // The second argument to Get also fills the service's IrrigationPrograms,
            // MainLinesLookup and FertPumpsLookup, which are read further down.
            VirtualMeter meter = await service.Get(id, true);
            if (meter != null)
            {
                ei.ElementType = IccDictionary.VirtualMeter;
                fieldUnitId = meter.FieldUnitId;
                var abbreviation = string.Empty;
                // Flow is stored in litres per hour and converted to the meter's flow unit. A null
                // unit looks up 0. If no unit is found, the flow detail is left out instead of
                // being shown without a unit.
                Unit flowUnit = CacheData.Cache.GetUnit(meter.FlowUnit.GetValueOrDefault());
                if (flowUnit != null)
                {
                    abbreviation = flowUnit.Abbreviation;
                    // The flow takes its decimal places from the IO sample, while the accumulator
                    // below uses the meter's own VolumeDecimalPlaces.
                    var flow = Utilities.GetFormattedValue(
                        UnitBL.Convert(Unit.Units.LiterPerHour, (Unit.Units) flowUnit.Id, meter.Flow),
                        meter.IOSample.DecimalPlaces, abbreviation);
                    ei.Details.Add(IccDictionary.CurrnetFlow, flow);
                }

                // The accumulator is stored in litres and converted to the volume unit in the same
                // way. It is left out when that unit is not found in the cache.
                Unit volUnit = CacheData.Cache.GetUnit(meter.VolumeUnit);
                if (volUnit != null)
                {
                    abbreviation = volUnit.Abbreviation;
                    var acc = Utilities.GetFormattedValue(
                        UnitBL.Convert(Unit.Units.Liter, (Unit.Units) volUnit.Id, meter.Accumulator),
                        meter.VolumeDecimalPlaces, abbreviation);
                    ei.Details.Add(IccDictionary.Accumulator, acc);
                }

                if (meter.LastSample.HasValue)
                    ei.Details.Add(IccDictionary.LastSample,
                        Utilities.GetFormattedDateTime(meter.LastSample, UtcOffset));

                // Programs are gathered only while the meter's own program status is an alarm. The
                // description comes from the meter's status, so every listed program shows the
                // same alarm text.
                if (IrrigationProgramBL.IsAlarmStatus((byte) meter.ProgramStatus))
                {
                    var programs = GetProgramsWithAlarmForValve(service.IrrigationPrograms, meter.Id);
                    foreach (var ip in programs)
                    {
                        var failure = string.Format("{0} {1}", IccDictionary.IrrigationProgram,
                            ip.Name);

                        string statusDesc = string.Empty;
                        // Only no-flow, low-flow, high-flow and no-fert-flow get text. Any other
                        // alarm status yields "IrrigationProgram name: " with an empty
                        // description.
                        if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmNoFlow)
                            statusDesc = SytarexDictionary.IrrigationProgramDef_StatusUnOpen;
                        else if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmLowFlow)
                            statusDesc = SytarexDictionary.IrrigationProgramDef_StatusLowFlow;
                        else if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmHighFlow)
                            statusDesc = SytarexDictionary.IrrigationProgramDef_StatusHighFlow;
                        else if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmNoFertFlow)
                            statusDesc = SytarexDictionary.IrrigationProgramDef_StatusStopUnopenFert;

                        failure += ": " + statusDesc;
                        ei.Failures.Add(failure);
                    }
                }

                // A main-line owner is looked up among main lines and a fert-pump owner among fert
                // pumps. Any other owner type adds no owner failure.
                if (meter.OwnerType == (int)IccEntityType.MainLine)
                {
                    // It's a main line
                    MainLineLookupData ml = service.MainLinesLookup.Where(l => l.Id == meter.OwnerID).FirstOrDefault();
                    // An owner id missing from the lookup adds no failure. A main line with an
                    // alarm value of 0 or below also adds none.
                    if (ml != null)
                    {
                        if (ml.Alarm > 0)
                        {
                            string failure = string.Format("{0} {1}", IccDictionary.MainLine, ml.Name);
                            string desc = string.Empty;
                            // Alarm values other than these three still add a failure, but with an
                            // empty description.
                            if (ml.Alarm == (int)MainLine.MainLineAlarms.UncontrolWater)
                                desc = IccDictionary.MainLineDef_InUncontrolWaterAlarm;
                            else if (ml.Alarm == (int)MainLine.MainLineAlarms.UncontrolFert)
                                desc = IccDictionary.MainLineDef_InUncontrolFertAlarm;
                            else if (ml.Alarm == (int)MainLine.MainLineAlarms.Burst)
                                desc = IccDictionary.MainLineStatus_Burst;
                            failure += ": " + desc;
                            ei.Failures.Add(failure);
                        }
                    }
                }
                else if (meter.OwnerType == (int)IccEntityType.FertPump)
                {
                    // It's a fert pump
                    FertPumpLookupData fp = service.FertPumpsLookup.Where(l => l.Id == meter.OwnerID).FirstOrDefault();
                    // When the owner fert pump is not in the lookup, or FertPumpBL.IsAlarm is
                    // false for its status, no owner failure is added.
                    if (fp != null)
                    {
                        if (FertPumpBL.IsAlarm(fp.Status))
                        {
                            string failure = string.Format("{0} {1}", IccDictionary.FertPump, fp.Name);
                            string desc = string.Empty;
                            // The uncontrolled bit is tested before the unopen bit, so a status
                            // with both bits set reports only the uncontrolled text. If
                            // FertPumpBL.IsAlarm is true for other bits only, the failure ends
                            // with an empty description.
                            if ((fp.Status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
                                desc = IccDictionary.FertPumpStatus_Uncontroled;
                            else if ((fp.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                                desc = IccDictionary.FertPumpStatus_Unopen;

                            failure += ": " + desc;
                            ei.Failures.Add(failure);
                        }
                    }
                }
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a virtual analog input's current value with its unit abbreviation and its last
        /// sample. It returns the field-unit id, or 0 when the input is not found.
        /// </summary>
        private async Task<int> FillVirtualAIInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new VirtualAI_SAL();
            VirtualAI d = await service.Get(id, true);
            if (d != null)
            {
                ei.ElementType = IccDictionary.VirtualAI;
                fieldUnitId = d.FieldUnitId;
                var unit = string.Empty;
                // Here the cache is checked for null before the unit lookup. Without a cache or a
                // matching unit, the value is shown with no abbreviation.
                if (CacheData.Cache != null)
                {
                    Unit tmpUnit = CacheData.Cache.GetUnit(d.Unit.GetValueOrDefault());
                    if (tmpUnit != null)
                        unit = tmpUnit.Abbreviation;
                }

                // The value is shown as stored, without unit conversion, and rounded to the IO
                // sample's decimal places.
                string vol = Utilities.GetFormattedValue(d.Value, d.IOSample.DecimalPlaces, unit);
                ei.Details.Add(IccDictionary.CurrentValue, vol);
                if (d.LastSample.HasValue)
                    ei.Details.Add(IccDictionary.LastSample,
                        Utilities.GetFormattedDateTime(d.LastSample, UtcOffset));
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Builds one sub-entry for each pump of a fert farm, holding that pump's status and
        /// failures. The farm itself gets no failures. This differs from FillFertPumpInfo, which
        /// puts the same failures on the element directly.
        /// </summary>
        private async Task<int> FillFertFarmInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var fftService = new FertFarm_SAL();
            FertFarm d = await fftService.Get(id, true);
            if (d != null)
            {
                ei.ElementType = IccDictionary.FertFarm;
                fieldUnitId = d.FieldUnitID;
                // When the service has no pump list after Get, the farm shows only its name and
                // description.
                if (fftService.FertPumps != null)
                {
                    foreach (var p in fftService.FertPumps)
                    {
                        var fpInfo = new ElementInfo();
                        fpInfo.Name = string.Format("{0} {1}", IccDictionary.FertPump, p.Name);
                        // The in-use bit alone decides the status: in use when it is set, closed
                        // otherwise.
                        fpInfo.Details.Add(SytarexDictionary.Status,
                            (p.Status & (int)FertPump.FertPumpStatuses.InUse) != 0 ? IccDictionary.FertPump_PumpInUse : IccDictionary.FertPump_PumpClosed);

                        // Each status bit is tested on its own, so one pump can list several
                        // failures. For example, a status with both the AC-failed and
                        // meter-comm-fail bits set adds two entries, in the order shown here.
                        if ((p.Status & (int)FertPump.FertPumpStatuses.ACFailed) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_ACFailed);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.ACOverCurrent) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_ACOverCurrent);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.MeterCommFail) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_MeterCommFail);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.MeterHWDefective) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_MeterHWDefective);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.OutputCommFail) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_OutputCommFail);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.OutputHWDefective) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_OutputHWDefective);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_Uncontroled);
                        if ((p.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                            fpInfo.Failures.Add(IccDictionary.FertPumpStatus_Unopen);

                        ei.moreInfo.Add(fpInfo);
                    }
                }
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a single fert pump's in-use or closed status and adds one failure for each alarm
        /// bit set in its status. It returns the pump's field-unit id, or 0 when the pump is not
        /// found.
        /// </summary>
        private async Task<int> FillFertPumpInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var fpSAL = new FertPumpSAL();
            FertPump d = await fpSAL.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.FertPump;
                fieldUnitId = d.FieldUnitID;
                if ((d.Status & (int)FertPump.FertPumpStatuses.InUse) != 0)
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.FertPump_PumpInUse);
                else
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.FertPump_PumpClosed);

                if ((d.Status & (int)FertPump.FertPumpStatuses.ACFailed) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_ACFailed);
                if ((d.Status & (int)FertPump.FertPumpStatuses.ACOverCurrent) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_ACOverCurrent);
                if ((d.Status & (int)FertPump.FertPumpStatuses.MeterCommFail) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_MeterCommFail);
                if ((d.Status & (int)FertPump.FertPumpStatuses.MeterHWDefective) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_MeterHWDefective);
                if ((d.Status & (int)FertPump.FertPumpStatuses.OutputCommFail) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_OutputCommFail);
                if ((d.Status & (int)FertPump.FertPumpStatuses.OutputHWDefective) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_OutputHWDefective);
                if ((d.Status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_Uncontroled);
                if ((d.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                    ei.Failures.Add(IccDictionary.FertPumpStatus_Unopen);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a fert tank. A status detail is added only when FertTankBL reports a low level. A
        /// tank that is not low has no status row at all.
        /// </summary>
        private async Task<int> FillFertTankInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new FertTank_SAL();
            FertTank d = await service.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.FertTank;
                fieldUnitId = d.FieldUnitID;
                if (FertTankBL.IsLowLevel(d))
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.FertTankStatus_LowLevel);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a filter program's flushing counters, its remaining delays and flushing time, and
        /// the remaining interval before the next flush. It returns the field-unit id, or 0 when
        /// the program is not found.
        /// </summary>
        private async Task<int> FillFilterProgramInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new FilterProgramSAL();
            FilterProgram d = await service.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.FilterProgram;
                fieldUnitId = d.FieldUnitID;

                ei.Details.Add(IccDictionary.FilterProgramDef_FlushingCounter, d.FlushingCounter.ToString());
                // The reset time is shown only when its year is after 2000 and before next year
                // plus one. A default DateTime, which has year 1, is left out. For example, if
                // today is in year Y, years 2001 through Y+1 are shown. The time uses the default
                // ToString format and no UTC offset.
                if (d.FlushingCounterReset.Year > 2000)
                {
                    if (d.FlushingCounterReset.Year < DateTime.Today.Year + 2)
                    {
                        ei.Details.Add(IccDictionary.FilterProgramDef_FlushingCounterReset,
                            d.FlushingCounterReset.ToString());
                    }
                }

                ei.Details.Add(IccDictionary.FilterProgramDef_DPConsecutiveFlushes,
                    d.CurrentDPConsecutiveFlushes.ToString());
                // The three remaining-time values are always shown as formatted durations,
                // whatever the filter basis.
                ei.Details.Add(IccDictionary.FilterProgramDef_RemainingDelayBeforeStartFlushing,
                    Utilities.GetFormattedTimeDuration(d.RemainingDelayBeforeStartFlushing));
                ei.Details.Add(IccDictionary.FilterProgramDef_RemainingDelayBetweenFilterValves,
                    Utilities.GetFormattedTimeDuration(d.RemainingDelayBetweenFilterValves));
                ei.Details.Add(IccDictionary.FilterProgramDef_RemainingFlushingTime,
                    Utilities.GetFormattedTimeDuration(d.RemainingFlushingTime));

                // A time filter basis treats the remaining interval as a duration. Any other basis
                // treats it as a water volume in litres, converted to the project's water unit
                // with the project's decimal places.
                if (d.FilterBasis == (byte)FilterBasis.Time)
                {
                    ei.Details.Add(IccDictionary.FilterProgramDef_RemainingIntervalBetweenFlushes,
                        Utilities.GetFormattedTimeDuration(d.RemainingIntervalBetweenFlushes));
                }
                else
                {
                    // Get water unit for the project
                    Project project = ProjectBL.GetProject();
                    // The volume form needs both the project and its water unit. If either is
                    // missing, the remaining-interval detail is left out.
                    if (project != null)
                    {
                        Unit waterUnit = CacheData.Cache.GetUnit(project.WaterQuantityUnit);
                        if (waterUnit != null)
                        {
                            // For example, 2500 litres in a cubic-metre unit with two decimal
                            // places would show 2.50 with that unit's abbreviation, if UnitBL
                            // converts in the usual way.
                            string value = Utilities.GetFormattedValue(
                                UnitBL.Convert(Unit.Units.Liter, (Unit.Units) waterUnit.Id, d.RemainingIntervalBetweenFlushes),
                                project.WaterVolumeDecimalPlaces,
                                waterUnit.Abbreviation);
                            ei.Details.Add(IccDictionary.FilterProgramDef_RemainingIntervalBetweenFlushes, value);
                        }
                    }
                }
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a main line's run or stop status, and adds its combined status text as a failure
        /// when it has an alarm. It returns the field-unit id, or 0 when the main line is not
        /// found.
        /// </summary>
        private async Task<int> FillMainLineInfo(int id, ElementInfo ei)
        {
            var fieldUnitId = 0;
            var service = new MainLineSAL();
            MainLine d = await service.Get(id);
            if (d != null)
            {
                ei.ElementType = IccDictionary.MainLine;
                fieldUnitId = d.FieldUnitId;

                // The stop status is shown as stopped, and every other value is shown as running.
                if (d.Status == (int)MainLine.MainLineStatuses.Stop)
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.MainLineStatus_Stop);
                else
                    ei.Details.Add(SytarexDictionary.Status, IccDictionary.MainLineStatus_Run);


                // The failure text is built from both the status and the alarm. An alarm value of
                // 0 or below adds no failure, even though the text is still computed.
                var status = MainLineBL.GetMainLineStatus(d.Status, d.Alarm);
                if (d.Alarm > 0)
                    ei.Failures.Add(status);
            }

            return fieldUnitId;
        }

        /// <summary>
        /// Shows a field unit itself. It copies every detail and failure of the full field-unit
        /// info into the element without a prefix. It returns nothing, so GetElementInfo does not
        /// add the owner summary on top.
        /// </summary>
        private async Task FillFieldUnitInfo(int id, ElementInfo ei)
        {
            var fusal = new FieldUnitSAL();
            FieldUnit fu = await fusal.GetById(id, true, true);
            // An unknown id leaves the model with only the real-time name and description, and no
            // element type label.
            if (fu == null)
                return;

            ei.ElementType = IccDictionary.FieldUnit;
            // Passing true here asks for the full field-unit info. GetElementInfo passes false
            // when it only needs the owner summary.
            ElementInfo einfo = GetFieldUnitInfo(fu, true);
            foreach (var k in einfo.Details.Keys)
                ei.Details.Add(k, einfo.Details[k]);
            foreach (var s in einfo.Failures.ToArray())
                ei.Failures.Add(s);
        }

        #endregion
    }
}
